using System;
using System.Globalization;
using BL.Compile.Core.Utility;
using BL.Compile.Definitions;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Xml.Adapters;

namespace BL.Compile.Core.Ish.Layouts
{
    public class IntFieldLayout : FieldLayout
    {
        #region Fields

        private int size;
        private IntMask mask;
        #endregion

        #region Constructors

        public IntFieldLayout(string name, TypeCode typeCode, int byteOffset)
            : base(name, typeCode, byteOffset, FieldJustification.Right)
        {
            if (!TypeCodeInfo.IsIntegralType(typeCode))
            {
                throw new ArgumentException("type");
            }
            this.size = TypeCodeInfo.GetTypeByteSize(typeCode);
            this.mask = null;
        }

        public IntFieldLayout(string name, TypeCode typeCode, int byteOffset, int size)
            : base(name, typeCode, byteOffset, FieldJustification.Right)
        {
            this.size = size;
            this.mask = null;
            // will there be an overflow?
            int typeByteSize = TypeCodeInfo.GetTypeByteSize(typeCode);
            if (this.size != typeByteSize)
            {
                mask = new IntMask((typeByteSize * 8) - 1, this.size * 8);
            }
        }

        public IntFieldLayout(string name, TypeCode typeCode, int byteOffset, int bitOffset, int bitSize)
            : this(name, typeCode, byteOffset)
        {
            if (!TypeCodeInfo.IsIntegralType(typeCode))
            {
                throw new ArgumentException("typeCode");
            }
            if (TypeCodeInfo.IsSignedIntegralType(typeCode))
            {
                throw new ArgumentException("typeCode");
            }
            if (bitOffset > TypeCodeInfo.GetTypeMaxBitOffset(typeCode))
            {
                throw new ArgumentOutOfRangeException("bitOffset");
            }
            if (bitSize < 1 || bitSize > TypeCodeInfo.GetTypeBitSize(typeCode))
            {
                throw new ArgumentOutOfRangeException("bitSize");
            }

            if (typeCode == TypeCode.Int32 || typeCode == TypeCode.UInt32)
            {
                this.size = bitSize <= 24 ? 3 : 4;
            }

            if (typeCode == TypeCode.Int64 || typeCode == TypeCode.UInt64)
            {
                this.size = bitSize / 8;
            }
            mask = new IntMask(bitOffset, bitSize);
        }
        #endregion

        #region Properties

        public override int Size
        {
            get
            {
                return this.size;
            }
        }

        public IntMask Mask
        {
            get
            {
                return this.mask;
            }
        }
        #endregion

        #region Methods

        protected override int GetId()
        {
            int id = base.GetId();

            // set the tag number to the bit offset
            int bitOffset;
            if (mask != null)
            {
                bitOffset = mask.BitOffset;
            }
            else
            {
                // use 7 for the default value
                bitOffset = 7;
            }
            return (id & 0x1FFFFFFF) | (bitOffset << 29);
        }

        public override void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            switch (Type)
            {
                case TypeCode.Byte:
                    PackByteField(ioProvider, logHelper, this, (ulong)value, dataAreaBaseOffset);
                    break;
                case TypeCode.SByte:
                    PackSByteField(ioProvider, logHelper, this, (long)value, dataAreaBaseOffset);
                    break;
                case TypeCode.Int16:
                    PackInt16Field(ioProvider, logHelper, this, (long)value, dataAreaBaseOffset);
                    break;
                case TypeCode.UInt16:
                    PackUInt16Field(ioProvider, logHelper, this, (ulong)value, dataAreaBaseOffset);
                    break;
                case TypeCode.Int32:
                    PackInt32Field(ioProvider, logHelper, this, (long)value, dataAreaBaseOffset);
                    break;
                case TypeCode.UInt32:
                    PackUInt32Field(ioProvider, logHelper, this, (ulong)value, dataAreaBaseOffset);
                    break;
                case TypeCode.Int64:
                    PackInt64Field(ioProvider, logHelper, this, (long)value, dataAreaBaseOffset);
                    break;
                case TypeCode.UInt64:
                    PackUInt64Field(ioProvider, logHelper, this, (ulong)value, dataAreaBaseOffset);
                    break;
                default:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "{0} is not a supported layout type", GetType().Name));
            }
        }

        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            int offset = baseOffset + this.Offset;
            switch (Type)
            {
                case TypeCode.SByte:
                    UnpackSByteField(reader, this, unpackedFields, offset);
                    break;
                case TypeCode.Byte:
                    UnpackByteField(reader, this, unpackedFields, offset);
                    break;
                case TypeCode.Int16:
                    UnpackInt16Field(reader, this, unpackedFields, offset);
                    break;
                case TypeCode.UInt16:
                    UnpackUInt16Field(reader, this, unpackedFields, offset);
                    break;
                case TypeCode.Int32:
                    UnpackInt32Field(reader, this, unpackedFields, offset);
                    break;
                case TypeCode.UInt32:
                    UnpackUInt32Field(reader, this, unpackedFields, offset);
                    break;
                case TypeCode.Int64:
                    UnpackInt64Field(reader, this, unpackedFields, offset);
                    break;
                case TypeCode.UInt64:
                    UnpackUInt64Field(reader, this, unpackedFields, offset);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        #endregion


        #region Helper Methods

        internal static void PackSByteField(PartitionIOProvider ioProvider, LogHelper logHelper, IntFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            // we don't check for overflows because sbytes don't support masking
            // let the convert class throw an OverflowException if the data to pack is
            // too big for the field.
            sbyte val = Convert.ToSByte(value, CultureInfo.InvariantCulture);
            logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, val);
            ioProvider.Writer.Write(val);
        }

        internal static void PackByteField(PartitionIOProvider ioProvider, LogHelper logHelper, IntFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            byte packedValue;
            if (layout.Mask != null)
            {
                // We need to supress overflow exceptions here because the costs of checking
                // for overflow before calling Convert.ToInt32 would be folded into the supression
                // costs of the exceptions thrown when we apply the mask.  By allowing overflow,
                // only one compare instruction needs to be executed (as aposed to two - one for
                // casting to int and one for the apply) in order to pack the value.
                byte maskedValue = (byte)layout.Mask.Apply(Convert.ToInt32(value, CultureInfo.InvariantCulture), MaskApplication.Pack);

                if (ioProvider.Writer.BaseStream.Length - ioProvider.Writer.BaseStream.Position >= 1) // is there at least one byte after our data offset?
                {
                    byte partial = ioProvider.Reader.ReadByte();
                    ioProvider.Reader.BaseStream.Position--;
                    packedValue = (byte)(partial | maskedValue);
                }
                else
                {
                    packedValue = maskedValue;
                    ioProvider.Writer.BaseStream.SetLength(ioProvider.Writer.BaseStream.Position + 1);
                }
                logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, Convert.ToByte(value, CultureInfo.InvariantCulture), layout.Mask.BitOffset, layout.Mask.BitSize, (byte)layout.Mask.Mask);
            }
            else
            {
                packedValue = Convert.ToByte(value, CultureInfo.InvariantCulture);
                logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, packedValue);
            }
            ioProvider.Writer.Write(packedValue);
        }

        internal static void PackInt16Field(PartitionIOProvider ioProvider, LogHelper logHelper, IntFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            // we can't check for masking here because int16 doesn't support any form of masking
            // let the convert class throw an OverflowException if the data to pack is
            // too big for the field.
            short packedValue = Convert.ToInt16(value, CultureInfo.InvariantCulture);
            logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, packedValue);
            ioProvider.Writer.Write(packedValue);
        }

        internal static void PackUInt16Field(PartitionIOProvider ioProvider, LogHelper logHelper, IntFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            ushort packedValue;
            if (layout.Mask != null)
            {
                // ensure that we don't overflow the field by masking off data that might already
                // exist on disk outside our mask range.  We need to validate this here because
                // we have the option of a suppressed overflow exception when we apply the mask
                // further down.
                ValidateMaskedFieldForOverflow(Convert.ToUInt32(value, CultureInfo.InvariantCulture), layout);

                // We need to supress overflow exceptions here because the costs of checking
                // for overflow before calling Convert.ToInt32 would be folded into the supression
                // costs of the exceptions thrown when we apply the mask.  By allowing overflow,
                // only one compare instruction needs to be executed (as aposed to two - one for
                // casting to int and one for the apply) in order to pack the value.
                ushort maskedValue = (ushort)layout.Mask.Apply(Convert.ToInt32(value, CultureInfo.InvariantCulture), MaskApplication.Pack);

                if (ioProvider.Writer.BaseStream.Length - ioProvider.Writer.BaseStream.Position >= 2) // are there at least two bytes after our data offset?
                {
                    ushort partial = ioProvider.Reader.ReadUInt16();
                    ioProvider.Reader.BaseStream.Position -= 2;
                    packedValue = (ushort)(partial | maskedValue);
                }
                else
                {
                    packedValue = maskedValue;
                    ioProvider.Writer.BaseStream.SetLength(ioProvider.Writer.BaseStream.Position + 2);
                }
                logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, Convert.ToUInt16(value, CultureInfo.InvariantCulture), layout.Mask.BitOffset, layout.Mask.BitSize, (ushort)layout.Mask.Mask);
                // After the write, move the stream position back by the
                // masked byte offset so that only our field area counts as written.
                ioProvider.Writer.Write(packedValue);
                AdjustStreamPointerForMaskedWrite(ioProvider.Writer, layout.Mask);

                return;
            }
            else
            {
                // let the convert class throw an OverflowException if the data to pack is
                // too big for the field.
                packedValue = Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, packedValue);
            }

            ioProvider.Writer.Write(packedValue);
        }

        internal static void PackInt32Field(PartitionIOProvider ioProvider, LogHelper logHelper, IntFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            int packedValue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, packedValue);
            // write to the stream
            ioProvider.Writer.Write(packedValue, layout.Size);
        }

        internal static void PackUInt32Field(PartitionIOProvider ioProvider, LogHelper logHelper, IntFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            uint packedValue = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
            logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, packedValue);
            // write to the stream
            ioProvider.Writer.Write(packedValue, layout.Size);
        }

        internal static void PackInt64Field(PartitionIOProvider ioProvider, LogHelper logHelper, IntFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            long packedValue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
            logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, packedValue);
            // write to the stream
            ioProvider.Writer.Write(packedValue, layout.Size);
        }

        internal static void PackUInt64Field(PartitionIOProvider ioProvider, LogHelper logHelper, IntFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            ulong packedValue = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, packedValue);
            // write to the stream
            ioProvider.Writer.Write(packedValue, layout.Size);
        }

        private void UnpackSByteField(ByteBufferStreamReader reader, IntFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            sbyte unpackedValue = reader.ReadSByte();
            IntField<sbyte> field = new IntField<sbyte>(layout, unpackedValue);
            unpackedFields.Add(field);
        }

        private void UnpackByteField(ByteBufferStreamReader reader, IntFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            byte unpackedValue = reader.ReadByte();
            if (layout.Mask != null)
            {
                unpackedValue = (byte)layout.Mask.Apply(unpackedValue, MaskApplication.Unpack);
            }
            IntField<byte> field = new IntField<byte>(layout, unpackedValue);
            unpackedFields.Add(field);
        }

        private void UnpackInt16Field(ByteBufferStreamReader reader, IntFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            short unpackedValue = reader.ReadInt16();
            IntField<short> field = new IntField<short>(layout, unpackedValue);
            unpackedFields.Add(field);
        }

        private void UnpackUInt16Field(ByteBufferStreamReader reader, IntFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            ushort unpackedValue = reader.ReadUInt16();
            if (layout.Mask != null)
            {
                unpackedValue = (ushort)layout.Mask.Apply(unpackedValue, MaskApplication.Unpack);
                // after masking, adjust the stream position back to where it was
                // so that we can read the entire mask aligned value (as we normally do when unpacking
                // non-masked fields)
                int offsetAdjust = (layout.Mask.BitOffset - layout.Mask.BitSize + 1) / 8;
                if (offsetAdjust > 0)
                {
                    reader.BaseStream.Position -= offsetAdjust; // reposition back to original position
                }
            }
            IntField<ushort> field = new IntField<ushort>(layout, unpackedValue);
            unpackedFields.Add(field);
        }

        private void UnpackInt32Field(ByteBufferStreamReader reader, IntFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            int unpackedValue = 0;
            if (layout.Size == 3)
            {
                unpackedValue = reader.ReadInt32(3);
            }
            else
            {
                unpackedValue = reader.ReadInt32();
            }

            IntField<int> field = new IntField<int>(layout, unpackedValue);
            unpackedFields.Add(field);
        }

        private void UnpackUInt32Field(ByteBufferStreamReader reader, IntFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            uint unpackedValue;
            if (layout.Mask != null)
            {
                // if we need to mask the value, we also should read as few bytes as possible to determine the value
                // this is necessary because the mask might only specify the regions of bytes whose values we need to unpack
                int offsetAdjust = (layout.Mask.BitOffset - layout.Mask.BitSize + 1) / 8;
                if (offsetAdjust > 0)
                {
                    int bytesToRead = 4 - offsetAdjust;
                    unpackedValue = reader.ReadUInt32(bytesToRead);
                }
                else
                {
                    unpackedValue = reader.ReadUInt32(4);
                }

                unpackedValue = layout.Mask.Apply(unpackedValue, MaskApplication.Unpack);
            }
            else
            {
                unpackedValue = reader.ReadUInt32(4);
            }
            IntField<uint> field = new IntField<uint>(layout, unpackedValue);
            unpackedFields.Add(field);
        }

        private void UnpackInt64Field(ByteBufferStreamReader reader, IntFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            long unpackedValue = reader.ReadInt64(layout.Size);
            IntField<long> field = new IntField<long>(layout, unpackedValue);
            unpackedFields.Add(field);
        }

        private void UnpackUInt64Field(ByteBufferStreamReader reader, IntFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            ulong unpackedValue = reader.ReadUInt64(layout.Size);
            IntField<ulong> field = new IntField<ulong>(layout, unpackedValue);
            unpackedFields.Add(field);
        }

        /// <summary>
        /// See comment on PackUInt16Field(...) for more info
        /// </summary>
        private static void AdjustStreamPointerForMaskedWrite(ByteBufferStreamWriter writer, IntMask mask)
        {
            int offsetAdjust = (mask.BitOffset - mask.BitSize + 1) / 8;
            if (offsetAdjust > 0)
            {
                writer.BaseStream.Position -= offsetAdjust; // reposition back to original position
            }
        }

        private static void ValidateMaskedFieldForOverflow(uint value, IntFieldLayout layout)
        {
            int fieldMaxVal = (1 << layout.Mask.BitSize) - 1;
            if (value > fieldMaxVal)
            {
                throw new System.OverflowException(string.Format(CultureInfo.InvariantCulture, "Cannot pack field {0}: pack value {1} exceeds field max value of {2}", layout.Name, value, fieldMaxVal));
            }
        }
        #endregion
    }
}
