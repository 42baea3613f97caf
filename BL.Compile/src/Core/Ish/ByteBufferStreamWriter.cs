/*
 * Each fixed-width Write fills the shared 16-byte scratch buffer low byte first. When bigEndian is
 * set, it reverses the first len bytes in place and then hands exactly those bytes to OutStream.
 * Strings are preceded by a byte count from Write7BitEncodedInt. Short strings are encoded in one
 * pass through the Encoding, and long ones are encoded in slices through the stateful Encoder,
 * which Write(char) also uses. Variable-width integer writes pair with the reader's
 * ReadInt32(int), ReadInt64 and ReadUInt64 when both sides use the same len and byte order.
 */
namespace BL.Compile.Core.Ish
{
    using System;
    using System.IO;
    using System.Text;
    
    /// <summary>
    /// Writes values in the layout ByteBufferStreamReader reads. Big-endian mode reverses the
    /// little-endian bytes of each value before writing. Only the constructor taking a flag can
    /// turn big-endian on; the others write little-endian.
    /// </summary>
    public class ByteBufferStreamWriter : IDisposable
    {
        /// <summary>
        /// Scratch space of 16 bytes, enough for a decimal, the widest fixed value. Every
        /// fixed-width write overwrites it, and a write never sends more than len bytes of it, so
        /// bytes left over from an earlier call are not sent by a shorter one.
        /// </summary>
        private byte[] buffer;
        /// <summary>
        /// Stateful encoder used by Write(char) and by the sliced path of Write(string).
        /// Write(char[]) and short strings go through encoding directly and leave this encoder's
        /// state alone.
        /// </summary>
        private Encoder encoder;
        private Encoding encoding;
        /// <summary>
        /// Created on the first Write(string) call and reused afterwards, together with maxChars.
        /// </summary>
        private byte[] largeByteBuffer;
        private int maxChars;
        /// <summary>
        /// A shared writer whose output goes to Stream.Null, so its writes are discarded. It uses
        /// UTF-8 that throws on characters it cannot encode, and it writes little-endian.
        /// </summary>
        public static readonly ByteBufferStreamWriter Null;
        private char[] tmpOneCharBuffer;
        private const int LargeByteBufferSize = 0x100;
        private bool bigEndian;

        public bool IsBigEndian
        {
            get {
                return bigEndian;
            }
        }

        /// <summary>
        /// Protected so a subclass can point the writer at a different stream. Every write and
        /// Flush goes through this field.
        /// </summary>
        protected Stream OutStream;
        
        static ByteBufferStreamWriter()
        {
            Null = new ByteBufferStreamWriter();
        }

        /// <summary>
        /// Used only by the static constructor to build Null. It leaves bigEndian at its default of
        /// false.
        /// </summary>
        protected ByteBufferStreamWriter()
        {
            this.tmpOneCharBuffer = new char[1];
            this.OutStream = Stream.Null;
            this.buffer = new byte[0x10];
            this.encoding = new UTF8Encoding(false, true);
            this.encoder = this.encoding.GetEncoder();
        }

        /// <summary>
        /// UTF-8 without a byte order mark, which throws on characters it cannot encode.
        /// </summary>
        public ByteBufferStreamWriter(ByteBufferStream output, bool bigEndian)
            : this(output, new UTF8Encoding(false, true))
        {
            this.bigEndian = bigEndian;
        }

        public ByteBufferStreamWriter(ByteBufferStream output, Encoding encoding) {
            this.tmpOneCharBuffer = new char[1];
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            if (!output.CanWrite)
            {
                throw new ArgumentException("Stream not writable");
            }
            // Stored as a plain Stream, so later writes use only the base Stream members.
            this.OutStream = output;
            this.buffer = new byte[0x10];
            this.encoding = encoding;
            this.encoder = this.encoding.GetEncoder();
        }

        public virtual void Close()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closing passes through to the underlying stream, so the stream cannot be used
                // after the writer is closed.
                this.OutStream.Close();
            }
        }

        public virtual void Flush()
        {
            this.OutStream.Flush();
        }

        public virtual long Seek(int offset, SeekOrigin origin)
        {
            // The int offset is widened to long. This moves the stream position, so the next write
            // lands at the new position.
            return this.OutStream.Seek((long) offset, origin);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        public virtual void Write(bool value)
        {
            // Always 1 or 0 on the wire, while the reader treats any nonzero byte as true.
            this.buffer[0] = value ? ((byte) 1) : ((byte) 0);
            this.OutStream.Write(this.buffer, 0, 1);
        }

        public virtual void Write(byte value)
        {
            this.OutStream.WriteByte(value);
        }

        public virtual unsafe void Write(char ch)
        {
            // A lone surrogate cannot be encoded on its own, so it is rejected. Passing flush true
            // leaves no state in the encoder.
            if (char.IsSurrogate(ch))
            {
                throw new ArgumentException("Surrogates not allowed as single char");
            }
            int count = 0;
            fixed(byte* numRef = this.buffer)
            {
	            // Output of up to 16 bytes fits the scratch buffer, and count gives the actual
	            // encoded length, for example 1 for 'A' in UTF-8.
	            count = this.encoder.GetBytes(&ch, 1, numRef, 0x10, true);
            }
            this.OutStream.Write(this.buffer, 0, count);
        }

        public virtual void Write(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            this.OutStream.Write(buffer, 0, buffer.Length);
        }

        public virtual void Write(decimal value)
        {
            // Same 16-byte layout the reader expects: lo, mid, hi, flags, each little-endian.
            int[] bits = Decimal.GetBits(value);
            // GetBits returns lo, mid, hi and flags in that order, and each is split low byte
            // first below.
            int num = bits[0];
            int num2 = bits[1];
            int num3 = bits[2];
            int num4 = bits[3];
            this.buffer[0] = (byte) num;
            this.buffer[1] = (byte) (num >> 8);
            this.buffer[2] = (byte) (num >> 0x10);
            this.buffer[3] = (byte) (num >> 0x18);
            this.buffer[4] = (byte) num2;
            this.buffer[5] = (byte) (num2 >> 8);
            this.buffer[6] = (byte) (num2 >> 0x10);
            this.buffer[7] = (byte) (num2 >> 0x18);
            this.buffer[8] = (byte) num3;
            this.buffer[9] = (byte) (num3 >> 8);
            this.buffer[10] = (byte) (num3 >> 0x10);
            this.buffer[11] = (byte) (num3 >> 0x18);
            this.buffer[12] = (byte) num4;
            this.buffer[13] = (byte) (num4 >> 8);
            this.buffer[14] = (byte) (num4 >> 0x10);
            this.buffer[15] = (byte) (num4 >> 0x18);
            if (bigEndian)
            {
                Array.Reverse(buffer, 0, 16);
            }
            this.OutStream.Write(this.buffer, 0, 0x10);
        }

        public virtual unsafe void Write(double value)
        {
            // Copies the raw IEEE 754 bits through a pointer, so NaN payloads and negative zero
            // are written exactly as stored.
            ulong num = *((ulong*) &value);
            this.buffer[0] = (byte) num;
            this.buffer[1] = (byte) (num >> 8);
            this.buffer[2] = (byte) (num >> 0x10);
            this.buffer[3] = (byte) (num >> 0x18);
            this.buffer[4] = (byte) (num >> 0x20);
            this.buffer[5] = (byte) (num >> 40);
            this.buffer[6] = (byte) (num >> 0x30);
            this.buffer[7] = (byte) (num >> 0x38);
            if (bigEndian)
            {
                Array.Reverse(buffer, 0, 8);
            }
            this.OutStream.Write(this.buffer, 0, 8);
        }

        public virtual void Write(char[] chars)
        {
            if (chars == null)
            {
                throw new ArgumentNullException("chars");
            }
            // Writes no length prefix, so the reader must already know how many chars or bytes to
            // expect.
            byte[] bytes = this.encoding.GetBytes(chars, 0, chars.Length);
            this.OutStream.Write(bytes, 0, bytes.Length);
        }

        public virtual void Write(short value)
        {
            this.buffer[0] = (byte) value;
            this.buffer[1] = (byte) (value >> 8);
            // Zero is all zero bytes, so reversal would change nothing.
            if (bigEndian && value != 0) {
                Array.Reverse(buffer, 0, 2);
            }
            this.OutStream.Write(this.buffer, 0, 2);
        }

        /// <summary>
        /// len 3 writes the low 24 bits and len 4 all 32. For example, 0x010203 with len 3 in
        /// big-endian gives 01 02 03.
        /// </summary>
        public virtual void Write(int value, int len)
        {
            // Bytes 0 to 2 are always filled and byte 3 only when len is 4. For example,
            // 0x01020304 with len 3 sends 04 03 02 in little-endian, and the 01 is dropped.
            this.buffer[0] = (byte) value;
            this.buffer[1] = (byte) (value >> 8);
            this.buffer[2] = (byte) (value >> 0x10);
            if (len == 4)
                this.buffer[3] = (byte) (value >> 0x18);
            if (bigEndian && value != 0) {
                Array.Reverse(buffer, 0, len);
            }
            this.OutStream.Write(this.buffer, 0, len);
        }

        /// <summary>
        /// Writes the low len bytes, and any higher bytes are dropped. For example, 0x100000001
        /// with len 5 in little-endian gives 01 00 00 00 01.
        /// </summary>
        public virtual void Write(long value, int len)
        {
            // Byte i holds bits 8i to 8i+7 of value. For example, with len 2 the value 0x1234
            // fills 34 12 before any reversal.
            this.buffer[0] = (byte) value;
            for (int i = 1; i < len; i++)
            {
                this.buffer[i] = (byte) (value >> (8 * i));
            }
            if (bigEndian && value != 0) {
                Array.Reverse(buffer, 0, len);
            }
            this.OutStream.Write(this.buffer, 0, len);
        }

        public virtual void Write(sbyte value)
        {
            // The cast keeps the two's-complement bit pattern, so -1 goes out as FF.
            this.OutStream.WriteByte((byte) value);
        }

        public virtual unsafe void Write(float value)
        {
            uint num = *((uint*) &value);
            this.buffer[0] = (byte) num;
            this.buffer[1] = (byte) (num >> 8);
            this.buffer[2] = (byte) (num >> 0x10);
            this.buffer[3] = (byte) (num >> 0x18);
            if (bigEndian)
            {
                Array.Reverse(buffer, 0, 4);
            }
            this.OutStream.Write(this.buffer, 0, 4);
        }

        /// <summary>
        /// The prefix is the encoded byte count, which ReadString reads back. Up to 256 encoded
        /// bytes go out in one call. Longer text is encoded in slices of maxChars chars, with flush
        /// only on the last slice so a surrogate pair split across slices stays whole.
        /// </summary>
        public virtual void Write(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // The prefix must be counted before encoding. For example, "é" in UTF-8 gives a prefix
            // of 2 even though it is one char.
            int byteCount = this.encoding.GetByteCount(value);
            this.Write7BitEncodedInt(byteCount);
            if (this.largeByteBuffer == null)
            {
                this.largeByteBuffer = new byte[LargeByteBufferSize];
                // maxChars is the number of chars whose worst-case encoding still fits 256 bytes.
                // For example, a maximum of 6 bytes per char gives 256 / 6 = 42.
                this.maxChars = LargeByteBufferSize / this.encoding.GetMaxByteCount(1);
            }
            // Within 256 bytes, the whole string is encoded in one call through encoding, with no
            // encoder state involved.
            if (byteCount <= LargeByteBufferSize)
            {
                this.encoding.GetBytes(value, 0, value.Length, this.largeByteBuffer, 0);
                this.OutStream.Write(this.largeByteBuffer, 0, byteCount);
            }
            else
            {
                int num2;
                int index = 0;
                int charCount = value.Length;
                while (charCount > 0)
                {
                    // Takes up to maxChars chars per pass, so each slice's worst-case output fits
                    // largeByteBuffer.
                    num2 = (charCount > this.maxChars) ? this.maxChars : charCount;
                    unsafe
                    {
                        int count;
                        fixed (char* ptr = value)
	                    {
	                        fixed (byte* numRef2 = this.largeByteBuffer)
	                        {
	                            // The last argument is true only on the final slice, when num2
	                            // equals the remaining charCount. Earlier slices keep a trailing
	                            // high surrogate in the encoder, and it is emitted with the next
	                            // slice.
	                            count = this.encoder.GetBytes((ptr + index), num2, numRef2, LargeByteBufferSize, num2 == charCount);
	                        }
	                    }
                        // count can be smaller than the worst case, and only the bytes actually
                        // produced are written.
                        this.OutStream.Write(this.largeByteBuffer, 0, count);
                    }
                    index += num2;
                    charCount -= num2;
                }
            }
        }

        public virtual void Write(ushort value)
        {
            this.buffer[0] = (byte) value;
            this.buffer[1] = (byte) (value >> 8);
            if (bigEndian && value != 0) {
                Array.Reverse(buffer, 0, 2);
            }
            this.OutStream.Write(this.buffer, 0, 2);
        }

        /// <summary>
        /// Unsigned counterpart of Write(int, int): bytes 0 to 2 are always filled and byte 3 only
        /// for len 4. Values above 24 bits lose their top byte when len is 3.
        /// </summary>
        public virtual void Write(uint value, int len)
        {
            this.buffer[0] = (byte) value;
            this.buffer[1] = (byte) (value >> 8);
            this.buffer[2] = (byte) (value >> 0x10);
            if (len == 4)
                this.buffer[3] = (byte) (value >> 0x18);
            if (bigEndian && value != 0) {
                Array.Reverse(buffer, 0, len);
            }
            this.OutStream.Write(this.buffer, 0, len);
        }

        public virtual void Write(ulong value, int len)
        {
            this.buffer[0] = (byte) value;
            for (int i = 1; i < len; i++)
            {
                // The shift is done on an unsigned value, so the high bytes are filled with zeros,
                // not copies of a sign bit.
                this.buffer[i] = (byte) (value >> (8 * i));
            }
            if (bigEndian && value != 0) {
                Array.Reverse(buffer, 0, len);
            }
            this.OutStream.Write(this.buffer, 0, len);
        }

        public virtual void Write(byte[] buffer, int index, int count)
        {
            // Passes the arguments straight to the stream, which applies its own range checks.
            this.OutStream.Write(buffer, index, count);
        }

        public virtual void Write(char[] chars, int index, int count)
        {
            // Encodes only the given range of chars. Like Write(char[]), it writes no length
            // prefix.
            byte[] bytes = this.encoding.GetBytes(chars, index, count);
            this.OutStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// For example, 300 becomes AC 02. A negative value, taken as uint, always takes five
        /// bytes.
        /// </summary>
        protected void Write7BitEncodedInt(int value)
        {
            // The cast to uint makes the shifts fill with zeros. For example, -1 becomes FF FF FF
            // FF 0F, and the loop stops once fewer than 7 significant bits remain.
            uint num = (uint) value;
            while (num >= 0x80)
            {
                // The low 7 bits go out with the continuation bit set, for example 300 sends 0xAC
                // first.
                this.Write((byte) (num | 0x80));
                num = num >> 7;
            }
            // The last byte has its high bit clear, which ends the reader's loop.
            this.Write((byte) num);
        }

        /// <summary>
        /// Flushes first so the stream holds everything written so far.
        /// </summary>
        public virtual Stream BaseStream {
            get {
                this.Flush();
                return this.OutStream;
            }
        }
    }
}
