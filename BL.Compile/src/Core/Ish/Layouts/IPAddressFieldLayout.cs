/*
 * Reads and writes a fixed 16-byte address field at an offset inside a data area. Pack moves the
 * writer to the data-area base plus the field offset, checks the byte array, logs it, and writes
 * all 16 bytes. Unpack moves the reader to the base plus offset, fills a new IPAddressField's
 * Value buffer, and adds that field to the collection. In this file, the address type is used only
 * for the log entry and the AddressType property.
 */
using System;
using System.Globalization;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Utility;
using BL.Compile.Definitions;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Xml.Adapters;

namespace BL.Compile.Core.Ish.Layouts
{
    public class IPAddressFieldLayout : FieldLayout
    {
        #region Fields

        private IPAddressType addressType;
        #endregion

        #region Constructors

        public IPAddressFieldLayout(string name, int byteOffset, IPAddressType addressType)
            : base(name, TypeCode.Object, byteOffset, FieldJustification.Right)
        {
            // Enum.IsDefined rejects integers cast to IPAddressType that match no named member.
            if (!Enum.IsDefined(typeof(IPAddressType), addressType))
            {
                throw new ArgumentException("addressType");
            }
            this.addressType = addressType;
        }
        #endregion

        #region Properties

        public override int Size
        {
            get
            {
                // The size is 16 for every address type, so a shorter address still has to arrive
                // as a 16-byte array to pass the length check in Pack.
                return 16;
            }
        }

        public IPAddressType AddressType
        {
            get
            {
                return addressType;
            }
        }
        #endregion

        #region Methods

        public override void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + this.Offset;
            // A non-null value that is not a byte array throws InvalidCastException here, while
            // null passes through to the check below.
            byte[] packedValue = (byte[])value;
            if (packedValue == null)
            {
                // A null value becomes 16 zero bytes with an error logged. The field is still
                // written in full, so the bytes after it keep their positions.
                packedValue = new byte[16];
                Loger.Error("IP Address field is null - " + this.Name);
            }
            if (packedValue.Length != 16)
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Invalid field size for IP address field {0}", this.Name));
            }
            logHelper.LogIPAddressField(ioProvider.Logger, this.Name, ioProvider.Writer.BaseStream.Position, Enum.GetName(typeof(IPAddressType), this.AddressType), packedValue, 0, packedValue.Length);
            ioProvider.Writer.Write(packedValue, 0, packedValue.Length);
        }

        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            UnpackIPAddressField(reader, this, unpackedFields, baseOffset + Offset);
        }

        private void UnpackIPAddressField(ByteBufferStreamReader reader, IPAddressFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            IPAddressField field = new IPAddressField(layout);
            // The read must fill the whole buffer. A short read, such as one near the end of the
            // data, throws IOException and no partial field is added.
            if (reader.Read(field.Value, 0, field.Value.Length) != field.Value.Length)
            {
                throw new System.IO.IOException();
            }
            unpackedFields.Add(field);
        }
        #endregion
    }
}
