/*
 * Describes a one-character field inside a data area and converts that character to and from its
 * bytes. One constructor handles whole-byte ASCII (1 byte) and Unicode (2 bytes). The other
 * handles BCD and BCH digits that sit in one nibble of a byte, and builds a 4-bit mask for that
 * nibble. Pack looks up an encoder in the shared encoding table and writes at the data area base
 * plus the field offset; for nibble encodings it merges the new value into the byte already stored
 * there. Unpack reads at the base plus the offset, decodes according to the encoding and adds a
 * CharField to the collection.
 */
namespace BL.Compile.Core.Ish.Layouts
{
    using BL.Compile.Core.Encodings;
    using BL.Compile.Core.Ish.Collections;
    using BL.Compile.Core.Ish.Fields;
    using BL.Compile.Core.Utility;
    using BL.Compile.Engine.Encodings;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public class CharFieldLayout : FieldLayout
    {
        /// <summary>
        /// Number of bytes the field occupies: 1 for ASCII, BCD and BCH, 2 for Unicode. A nibble
        /// field still reports a full byte.
        /// </summary>
        private int size;
        private CharEncoding encoding;
        /// <summary>
        /// Stays null for ASCII and Unicode fields. GetId and the BCD/BCH unpackers test or use it.
        /// </summary>
        private IntMask mask;
        private Nibble nibble;

        /// <summary>
        /// Accepts only the whole-byte encodings. Any other value, including BCD and BCH, throws,
        /// so nibble fields must use the overload that takes a Nibble.
        /// </summary>
        public CharFieldLayout(string name, CharEncoding encoding, int byteOffset)
            : base(name, TypeCode.Char, byteOffset, FieldJustification.Left)
        {
            switch (encoding)
            {
                case CharEncoding.Unicode:
                    this.size = 2;
                    break;
                case CharEncoding.ASCII:
                    this.size = 1;
                    break;
                default:
                    throw new ArgumentException("encoding");
            }

            this.encoding = encoding;
            this.mask = null;
        }

        /// <summary>
        /// Accepts only BCD and BCH and a defined Nibble value. The nibble is checked before the
        /// encoding, so a bad nibble is reported first.
        /// </summary>
        public CharFieldLayout(string name, CharEncoding encoding, int byteOffset, Nibble nibble)
            : base(name, TypeCode.Char, byteOffset, FieldJustification.Left)
        {
            if (!Enum.IsDefined(typeof(Nibble), nibble))
            {
                throw new ArgumentException("nibble");
            }

            switch (encoding)
            {
                case CharEncoding.BCD:
                case CharEncoding.BCH:
                    this.size = 1;
                    break;
                default:
                    throw new ArgumentException("encoding");
            }

            // Builds a 4-bit mask from the nibble's numeric value. The unpackers use it to pull
            // the digit out of the stored byte.
            this.mask = new IntMask((int)nibble, 4);
            this.encoding = encoding;
            this.nibble = nibble;
        }

        public override int Size
        {
            get
            {
                return this.size;
            }
        }

        public CharEncoding Encoding
        {
            get
            {
                return this.encoding;
            }
        }

        public Nibble Nibble
        {
            get
            {
                return this.nibble;
            }
        }

        public IntMask Mask
        {
            get
            {
                return this.mask;
            }
        }

        /// <summary>
        /// Starts from the base id. For nibble fields, which are the only ones with a mask, it
        /// replaces the top three bits with the mask's bit offset. Two nibble fields at the same
        /// byte offset therefore get different ids when their masks' bit offsets differ.
        /// </summary>
        protected override int GetId()
        {
            uint id = (uint)base.GetId();

            if (this.mask != null)
            {
                id &= 0x1FFFFFFF; // Strip off any bit-offset data
                id |= (uint)(this.mask.BitOffset << 29);
            }

            return (int)id;
        }

        public override void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            PackCharField(ioProvider, logHelper, this, EncodingFactory.Instance.SupportedEncodings, value, dataAreaBaseOffset);
        }

        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            UnpackCharField(reader, this, unpackedFields, baseOffset + this.Offset);
        }

        /// <summary>
        /// The value must be a boxed char, or the cast below throws. A missing encoding in the
        /// table throws a KeyNotFoundException from the dictionary lookup.
        /// </summary>
        private void PackCharField(PartitionIOProvider ioProvider, LogHelper logHelper, CharFieldLayout layout, Dictionary<StringEncoding, Encoding> encodings, object value, long dataAreaBaseOffset)
        {
            char[] c = { (char)value };
            Encoding encoding;

            switch (layout.Encoding)
            {
                case CharEncoding.ASCII:
                    encoding = encodings[StringEncoding.ASCII];
                    break;
                case CharEncoding.Unicode:
                    encoding = encodings[StringEncoding.Unicode];
                    break;
                case CharEncoding.BCD:
                    encoding = encodings[StringEncoding.BCD];
                    break;
                case CharEncoding.BCH:
                    encoding = encodings[StringEncoding.BCH];
                    break;
                default:
                    throw new NotSupportedException();
            }

            // StartNibble is set on the encoder taken from the table right before GetBytes, so
            // this call's GetBytes uses this field's nibble.
            if (layout.Encoding == CharEncoding.BCD || layout.Encoding == CharEncoding.BCH)
            {
                ((BinaryCodedCharEncoding)encoding).StartNibble = layout.Nibble;
            }

            byte[] o = encoding.GetBytes(c);

            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;

            if (layout.Encoding == CharEncoding.ASCII || layout.Encoding == CharEncoding.Unicode)
            {
                logHelper.LogCharField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, encoding.EncodingName, (char)value, o, 0, o.Length);
                ioProvider.Writer.BaseStream.Write(o, 0, o.Length);
            }
            else if (layout.Encoding == CharEncoding.BCD || layout.Encoding == CharEncoding.BCH)
            {
                // Reads the byte currently stored at the target so that the nibble this field does
                // not own is kept.
                byte existingByte = ioProvider.Reader.ReadByte();
                byte data;

                // Example: encoded digit 7 and stored byte 0x3C give 0x7C for the upper nibble,
                // and (0x3C & 0xF0) | 7 = 0x37 for the lower nibble. In the upper case, bits
                // shifted past bit 7 are dropped by the byte cast.
                if (layout.Nibble == Layouts.Nibble.Upper)
                {
                    data = (byte)((o[0] << 4) | (existingByte & 0x0F));
                }
                else
                {
                    data = (byte)((existingByte & 0xF0) | (o[0] & 0x0F));
                }

                logHelper.LogCharField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, encoding.EncodingName, (char)value, o[0], layout.Nibble == Layouts.Nibble.Upper);
                ioProvider.Writer.BaseStream.WriteByte(data);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The offset passed in is already absolute (base plus field offset). Each helper seeks
        /// there itself before reading.
        /// </summary>
        private void UnpackCharField(ByteBufferStreamReader reader, CharFieldLayout layout, FieldCollection unpackedFields, int offset)
        {
            char c;

            switch (layout.Encoding)
            {
                case CharEncoding.Unicode:
                    c = UnpackUnicodeCharacter(reader, layout, offset);
                    break;
                case CharEncoding.ASCII:
                    c = UnpackAciiCharacter(reader, layout, offset);
                    break;
                case CharEncoding.BCD:
                    c = UnpackBcdCharacter(reader, layout, offset);
                    break;
                case CharEncoding.BCH:
                    c = UnpackBchCharacter(reader, layout, offset);
                    break;
                default:
                    throw new NotSupportedException();
            }

            var f = new CharField(layout, c);
            unpackedFields.Add(f);
        }

        private char UnpackAciiCharacter(ByteBufferStreamReader reader, CharFieldLayout layout, int offset)
        {
            reader.BaseStream.Position = offset;
            byte c = reader.ReadByte();
            // Maps the byte straight to the char with the same code, for example 0x41 becomes 'A'.
            return Convert.ToChar(c);
        }

        private char UnpackUnicodeCharacter(ByteBufferStreamReader reader, CharFieldLayout layout, int offset)
        {
            reader.BaseStream.Position = offset;
            byte[] byteArray = reader.ReadBytes(2);
            char[] charArray = new char[1];
            // Decodes the two bytes with .NET's UTF-16 little-endian encoding, so bytes 0x41 0x00
            // give 'A'.
            System.Text.Encoding.Unicode.GetDecoder().GetChars(byteArray, 0, byteArray.Length, charArray, 0);
            return charArray[0];
        }

        private char UnpackBcdCharacter(ByteBufferStreamReader reader, CharFieldLayout layout, int offset)
        {
            reader.BaseStream.Position = offset;
            byte data = reader.ReadByte();
            // The mask reduces the byte to this field's nibble value. A result above 9 is not a
            // decimal digit and is rejected.
            data = (byte)layout.Mask.Apply(data, MaskApplication.Unpack);

            if (data > 9)
            {
                throw new InvalidDataException();
            }

            // Example: nibble value 5 gives '5'.
            return (char)('0' + data);
        }

        private char UnpackBchCharacter(ByteBufferStreamReader reader, CharFieldLayout layout, int offset)
        {
            reader.BaseStream.Position = offset;
            byte data = reader.ReadByte();
            data = (byte)layout.Mask.Apply(data, MaskApplication.Unpack);

            if (data > 15)
            {
                throw new InvalidDataException();
            }

            string valueMap = "0123456789ABCDEF";
            // Indexes the hex digit table, so nibble value 11 gives 'B'.
            return valueMap[data];
        }
    }
}
