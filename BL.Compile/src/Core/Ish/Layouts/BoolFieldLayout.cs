/*
 * Describes one boolean flag stored as a single bit inside a byte of a data area. Packing merges
 * the flag's bit into the byte already at the field's offset, and unpacking reads that byte and
 * tests the bit. Both paths find the byte as a base offset plus the layout's Offset, and they
 * share the IntMask built in the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Fields;
using BL.Compile;

namespace BL.Compile.Core.Ish.Layouts
{
    public class BoolFieldLayout : FieldLayout
    {
        private int bitOffset;
        private IntMask mask;

        public BoolFieldLayout(string name, int byteOffset, int bitOffset)
            : base(name, System.TypeCode.Boolean, byteOffset, FieldJustification.RIGHT)
        {
            this.bitOffset = bitOffset;
            // The mask is one bit wide at bitOffset, yet Size reports a whole byte because packing
            // reads and rewrites the full byte.
            mask = new IntMask(bitOffset, 1);
        }

        protected override int GetId()
        {
            // Keeps the low 29 bits of the base id and puts the mask's bit offset in bits 29 to
            // 31. For bit offset 5 this ORs in 5 << 29 = 0xA0000000, so flags at different bits of
            // one byte get different ids when their base ids agree in the low bits.
            return (base.GetId() & 0x1fffffff) | (mask.BitOffset << 29);
        }

        public override int Size
        {
            get
            {
                return 1;
            }
        }

        public int BitOffset
        {
            get
            {
                return bitOffset;
            }
        }

        public IntMask Mask
        {
            get
            {
                return mask;
            }
        }

        public override void Pack(PartitionIOProvider ioProvider, BL.Compile.Core.Utility.LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            PackBoolField(ioProvider, logHelper, this, value, dataAreaBaseOffset);
        }

        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            UnpackBoolField(reader, this, unpackedFields, baseOffset + Offset);
        }

        private void PackBoolField(PartitionIOProvider ioProvider, BL.Compile.Core.Utility.LogHelper logHelper, BoolFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            byte boolValue = (byte)layout.Mask.Apply(((bool)value ? 1 : 0), MaskApplication.Pack);
            
            byte boolByteValue;
            // At or past the end of the stream there is no earlier byte to merge with, so the
            // stream grows by one byte and the flag's bit is written alone.
            if (ioProvider.Writer.BaseStream.Length - ioProvider.Writer.BaseStream.Position < 1)
            {
                ioProvider.Writer.BaseStream.SetLength(ioProvider.Writer.BaseStream.Position + 1);
                boolByteValue = boolValue;
            }
            else
            {
                // Reads the byte already there and steps the reader back one byte. ORing keeps
                // bits packed by other flags in the same byte, and a false value adds no bit.
                byte fieldValue = ioProvider.Reader.ReadByte();
                --ioProvider.Reader.BaseStream.Position;
                boolByteValue = (byte)(fieldValue | boolValue);
            }

            logHelper.LogBooleanField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position,
                (bool)value, layout.Mask.BitOffset, (byte)layout.Mask.Mask);

            ioProvider.Writer.Write(boolByteValue);
        }

        private void UnpackBoolField(ByteBufferStreamReader reader, BoolFieldLayout layout, FieldCollection unpackedFields,
                int offset)
        {
            reader.BaseStream.Position = offset;
            byte boolValue = reader.ReadByte();
            // Any non-zero result of the unpack mask counts as set.
            bool isSetBit = layout.Mask.Apply((int)boolValue, MaskApplication.Unpack) > 0;
            BoolField boolField = new BoolField(layout, isSetBit);
            unpackedFields.Add(boolField);
        }
    }
}
