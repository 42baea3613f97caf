/*
 * Writes a value into, and reads it back from, a fixed-width character field at the layout's
 * offset within an item's data area. The width in bytes comes from encoding stringLength
 * characters. Every encoding lookup goes through the shared encoding factory, so an encoding it
 * does not list makes Size, Pack and Unpack throw NotSupportedException. Unpack strips exactly the
 * padding and terminator that Pack adds.
 */
namespace BL.Compile.Core.Ish.Layouts
{
    using System;
    using System.Text;
    using BL.Compile.Core.Encodings;
    using BL.Compile.Core.Ish.Collections;
    using BL.Compile.Core.Ish.Fields;
    using BL.Compile.Core.Utility;
    using BL.Compile.Engine.Encodings;

    /// <summary>
    /// Layout of a string field: a fixed number of characters in a given encoding. A left-justified
    /// string is followed by its terminator when it is shorter than the field; a right-justified one is
    /// padded before it. Unused bytes are zero.
    /// </summary>
    public class StringFieldLayout : FieldLayout
    {
        private StringEncoding encoding;
        private int stringLength;
        private char terminator;

        public StringFieldLayout(string name, StringEncoding encoding, int byteOffset, FieldJustification justification,
            int stringLength, char terminator)
            : base(name, TypeCode.String, byteOffset, justification)
        {
            if (stringLength <= 0)
            {
                throw new ArgumentOutOfRangeException("stringLength");
            }
            this.encoding = encoding;
            this.stringLength = stringLength;
            this.terminator = terminator;
        }

        public StringEncoding Encoding
        {
            get { return this.encoding; }
        }

        public int StringLength
        {
            get { return this.stringLength; }
        }

        public char Terminator
        {
            get { return this.terminator; }
        }

        public override int Size
        {
            // The size comes from encoding stringLength '0' characters: 16 characters give 16
            // bytes in a one-byte encoding and 32 in an encoding where each takes two.
            get { return this.GetEncoding().GetByteCount(new string('0', this.stringLength)); }
        }

        public override void Pack(PartitionIOProvider ioProvider, LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            string text = value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            // The limit counts characters, not bytes; right-justified text whose encoding outgrows
            // the field makes Array.Copy throw.
            if (text.Length > this.stringLength)
            {
                throw new ArgumentOutOfRangeException("value", this.Name + ": \"" + text + "\" is longer than " + this.stringLength + " characters");
            }
            Encoding enc = this.GetEncoding();
            int size = this.Size;
            byte[] field = new byte[size];
            if (this.Justification == FieldJustification.Right)
            {
                byte[] data = enc.GetBytes(text);
                // The text is right-aligned in the zeroed buffer: "ABC" in an 8-byte field leaves
                // bytes 0 to 4 zero.
                Array.Copy(data, 0, field, size - data.Length, data.Length);
            }
            else
            {
                // The terminator is appended only when the text is shorter than stringLength, and
                // Math.Min cuts the bytes to the field size, so "ABC" in 8 bytes is A, B, C, the
                // terminator and four zeros.
                string terminated = text.Length < this.stringLength ? text + this.terminator : text;
                byte[] data = enc.GetBytes(terminated);
                Array.Copy(data, 0, field, 0, Math.Min(data.Length, size));
            }

            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + this.Offset;
            // Logged after positioning, so the log records the field's start offset.
            logHelper.LogStringField(ioProvider.Logger, this.Name, ioProvider.Writer.BaseStream.Position, enc, this, text);
            ioProvider.Writer.BaseStream.Write(field, 0, field.Length);
        }

        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            reader.BaseStream.Position = baseOffset + this.Offset;
            byte[] data = reader.ReadBytes(this.Size);
            string text = this.GetEncoding().GetString(data);
            if (this.Justification == FieldJustification.Right)
            {
                text = text.TrimStart('\0');
            }
            else
            {
                // Text from the first terminator on is dropped, then trailing NULs; with a '\0'
                // terminator both steps agree.
                int end = text.IndexOf(this.terminator);
                if (end >= 0)
                {
                    text = text.Substring(0, end);
                }
                text = text.TrimEnd('\0');
            }
            unpackedFields.Add(new StringField(this, text));
        }

        private Encoding GetEncoding()
        {
            Encoding enc;
            if (!EncodingFactory.Instance.SupportedEncodings.TryGetValue(this.encoding, out enc))
            {
                throw new NotSupportedException(this.encoding.ToString());
            }
            return enc;
        }
    }
}
