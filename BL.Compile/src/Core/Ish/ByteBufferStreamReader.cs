/*
 * Reads primitive values, characters and length-prefixed strings from a ByteBufferStream, with a
 * switch for big-endian byte order. Fixed-size values go through FillBuffer, which pulls exactly
 * the needed bytes into one shared scratch buffer. Each reader then optionally reverses those
 * bytes and assembles them least-significant byte first. Character and string reads share one
 * stateful Decoder and lazily allocated scratch arrays, so calls on one reader affect each other's
 * state. Disposing the reader closes the stream and drops every buffer, and later reads fail with
 * an IOException when they find the stream gone.
 */
namespace BL.Compile.Core.Ish
{
    using System;
    using System.IO;
    using System.Text;
    
    public class ByteBufferStreamReader : IDisposable
    {
        /// <summary>
        /// True only for UnicodeEncoding (UTF-16); single-char reads then take two bytes, and bulk
        /// char reads request two bytes per char.
        /// </summary>
        private bool twoBytesPerChar;
        /// <summary>
        /// Scratch space for FillBuffer, at least 16 bytes so ReadDecimal fits; every fixed-size
        /// read overwrites it.
        /// </summary>
        private byte[] buffer;
        private char[] charBuffer;
        /// <summary>
        /// 128-byte staging area for decoding, created on the first char or string read.
        /// </summary>
        private byte[] charBytes;
        /// <summary>
        /// Stateful decoder from the encoding; it can carry a partial multi-byte sequence from one
        /// GetChars call into the next.
        /// </summary>
        private Decoder decoder;
        /// <summary>
        /// Largest number of chars that 128 bytes can decode to under the encoding; sizes
        /// charBuffer for ReadString.
        /// </summary>
        private int maxCharsSize;
        /// <summary>
        /// One-element output array for single-char decoding, allocated on first use.
        /// </summary>
        private char[] singleChar;
        private ByteBufferStream stream;
        private const int MaxCharBytesSize = 128;
        /// <summary>
        /// When true, multi-byte values are reversed before assembly, so the stream is read
        /// most-significant byte first.
        /// </summary>
        private bool bigEndian;

        public virtual bool BigEndian {
            get { return bigEndian; }
            set { bigEndian = value; }
        }

        /// <summary>
        /// Uses UTF-8 for text and sets the byte order explicitly, overriding the host-order
        /// default set by the delegated constructor.
        /// </summary>
        public ByteBufferStreamReader(ByteBufferStream input, bool bigEndian)
            : this(input, new UTF8Encoding())
        {
            this.bigEndian = bigEndian;
        }

        public ByteBufferStreamReader(ByteBufferStream input, Encoding encoding) {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            if (!input.CanRead)
            {
                throw new ArgumentException("Stream not readable");
            }
            this.stream = input;
            this.decoder = encoding.GetDecoder();
            this.maxCharsSize = encoding.GetMaxCharCount(MaxCharBytesSize);
            // The floor of 16 keeps the 16-byte FillBuffer in ReadDecimal and the 8-byte reads
            // within the buffer, whatever the encoding.
            int num = encoding.GetMaxByteCount(1);
            if (num < 0x10)
            {
                num = 0x10;
            }
            this.buffer = new byte[num];
            this.charBuffer = null;
            this.charBytes = null;
            this.twoBytesPerChar = encoding is UnicodeEncoding;
            // Defaults to host byte order, so on a little-endian machine values are read
            // little-endian unless a constructor or the BigEndian setter changes it.
            this.bigEndian = !BitConverter.IsLittleEndian;
        }

        public ByteBufferStreamReader(ByteBufferStream input, Encoding encoding, bool bigEndian)
            : this(input, encoding)
        {
            this.bigEndian = bigEndian;
        }

        public virtual void Close()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Closes the underlying stream only when disposing is true; in both cases every reference
        /// is cleared, so the reader cannot be used again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ByteBufferStream baseStream = this.stream;
                this.stream = null;
                if (baseStream != null)
                {
                    baseStream.Close();
                }
            }
            this.stream = null;
            this.buffer = null;
            this.decoder = null;
            this.charBytes = null;
            this.singleChar = null;
            this.charBuffer = null;
        }

        /// <summary>
        /// Reads exactly numBytes into buffer from index 0, looping because Read may return fewer
        /// bytes than asked. A zero return before the count is met raises "End of stream". A
        /// one-byte request uses ReadByte, where -1 means end of stream.
        /// </summary>
        protected virtual void FillBuffer(int numBytes)
        {
            int offset = 0;
            int num2 = 0;
            if (stream == null)
            {
                throw new IOException("Stream not open");
            }
            if (numBytes == 1)
            {
                num2 = this.stream.ReadByte();
                if (num2 == -1)
                {
                    throw new IOException("End of stream");
                }
                this.buffer[0] = (byte) num2;
            }
            else
            {
                do
                {
                    num2 = this.stream.Read(this.buffer, offset, numBytes - offset);
                    if (num2 == 0)
                    {
                        throw new IOException("End of stream");
                    }
                    offset += num2;
                }
                while (offset < numBytes);
            }
        }

        /// <summary>
        /// Decodes up to count chars into buffer at index, in chunks of at most 128 bytes. Each
        /// pass asks for one byte per remaining char, or two for UTF-16, capped at 128. It passes
        /// that number to InternalEmulateRead and decodes the byte count it returns from the
        /// stream's internal array. It returns early with the chars decoded so far when that count
        /// is zero. Example: 200 UTF-16 chars make a first request of 400 bytes, capped to 128.
        /// </summary>
        private int InternalReadChars(char[] buffer, int index, int count)
        {
            int charsRead = 0;
            int bytesToRead = 0;
            int charsRemaining = count;
            if (this.charBytes == null)
            {
                this.charBytes = new byte[MaxCharBytesSize];
            }
            while (charsRemaining > 0)
            {
                bytesToRead = charsRemaining;
                if (this.twoBytesPerChar)
                {
                    bytesToRead = bytesToRead << 1;
                }
                if (bytesToRead > MaxCharBytesSize)
                {
                    bytesToRead = MaxCharBytesSize;
                }
                // The position is captured before InternalEmulateRead so that decoding starts at
                // the bytes that call just counted.
                int position = stream.InternalGetPosition();
                bytesToRead = stream.InternalEmulateRead(bytesToRead);
                if (bytesToRead == 0)
                {
                    return (count - charsRemaining);
                }
                charsRead = this.decoder.GetChars(this.stream.InternalGetBuffer(), position, bytesToRead, buffer, index);
                charsRemaining -= charsRead;
                index += charsRead;
            }
            return count;
        }

        /// <summary>
        /// Feeds one byte, or two for UTF-16, to the decoder until it yields a char. A multi-byte
        /// UTF-8 sequence takes several passes because the decoder holds the partial sequence and
        /// returns 0 chars until it is complete. Returns -1 at end of stream.
        /// </summary>
        private int InternalReadOneChar()
        {
            long position;
            int num = 0;
            int num2 = 0;
            position = position = 0L;
            if (this.stream.CanSeek)
            {
                position = this.stream.Position;
            }
            if (this.charBytes == null)
            {
                this.charBytes = new byte[MaxCharBytesSize];
            }
            if (this.singleChar == null)
            {
                this.singleChar = new char[1];
            }
            while (num == 0)
            {
                num2 = this.twoBytesPerChar ? 2 : 1;
                int num3 = this.stream.ReadByte();
                this.charBytes[0] = (byte) num3;
                if (num3 == -1)
                {
                    num2 = 0;
                }
                if (num2 == 2)
                {
                    num3 = this.stream.ReadByte();
                    this.charBytes[1] = (byte) num3;
                    if (num3 == -1)
                    {
                        // A lone trailing byte is still passed to the decoder as a one-byte input.
                        num2 = 1;
                    }
                }
                if (num2 == 0)
                {
                    return -1;
                }
                try
                {
                    num = this.decoder.GetChars(this.charBytes, 0, num2, this.singleChar, 0);
                }
                catch
                {
                    // On a decoding failure, a seekable stream is moved back to where this call
                    // started and the exception is rethrown.
                    if (this.stream.CanSeek)
                    {
                        this.stream.Seek(position - this.stream.Position, SeekOrigin.Current);
                    }
                    throw;
                }
            }
            if (num == 0)
            {
                return -1;
            }
            return this.singleChar[0];
        }

        /// <summary>
        /// Reads one char and then restores the stream position; returns -1 without reading when
        /// the stream cannot seek.
        /// </summary>
        public virtual int PeekChar()
        {
            if (this.stream == null)
            {
                throw new IOException("Stream not open");
            }
            if (!this.stream.CanSeek)
            {
                return -1;
            }
            long position = this.stream.Position;
            int result = this.Read();
            this.stream.Position = position;
            return result;
        }

        public virtual int Read()
        {
            if (this.stream == null)
            {
                throw new IOException("Stream not open");
            }
            return this.InternalReadOneChar();
        }

        /// <summary>
        /// Raw byte read straight from the stream, with no decoding or byte-order handling; it may
        /// return fewer than count bytes.
        /// </summary>
        public virtual int Read(byte[] buffer, int index, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if ((buffer.Length - index) < count)
            {
                throw new ArgumentException("Invalid offset length");
            }
            if (this.stream == null)
            {
                throw new IOException("Stream not open");
            }
            return this.stream.Read(buffer, index, count);
        }

        public virtual int Read(char[] buffer, int index, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if ((buffer.Length - index) < count)
            {
                throw new ArgumentException("Invalid offset length");
            }
            if (this.stream == null)
            {
                throw new IOException("Stream not open");
            }
            return this.InternalReadChars(buffer, index, count);
        }

        /// <summary>
        /// Decodes a variable-length integer: each byte gives its low 7 bits, least-significant
        /// group first, and a set high bit means another byte follows. Example: 0xAC 0x02 gives
        /// 0x2C | (0x02 &lt;&lt; 7) = 44 + 256 = 300. If the fifth byte still has its high bit set,
        /// the shift reaches 35 and FormatException is thrown.
        /// </summary>
        protected internal int Read7BitEncodedInt()
        {
            byte num;
            int num2 = 0;
            int num3 = 0;
            do
            {
                if (num3 == 0x23)
                {
                    throw new FormatException("Bad 7-Bit Int32");
                }
                num = this.ReadByte();
                num2 |= (num & 0x7f) << num3;
                num3 += 7;
            }
            while ((num & 0x80) != 0);
            return num2;
        }

        /// <summary>
        /// Any nonzero byte reads as true.
        /// </summary>
        public virtual bool ReadBoolean()
        {
            this.FillBuffer(1);
            return (this.buffer[0] != 0);
        }

        public virtual byte ReadByte()
        {
            if (this.stream == null)
            {
                throw new IOException("Stream not open");
            }
            int num = this.stream.ReadByte();
            if (num == -1)
            {
                throw new IOException("End of stream");
            }
            return (byte) num;
        }

        /// <summary>
        /// If the stream ends first, returns the bytes read so far in a trimmed array instead of
        /// throwing.
        /// </summary>
        public virtual byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (this.stream == null)
            {
                throw new IOException("Stream not open");
            }
            byte[] buffer = new byte[count];
            int offset = 0;
            do
            {
                int num2 = this.stream.Read(buffer, offset, count);
                if (num2 == 0)
                {
                    break;
                }
                offset += num2;
                count -= num2;
            }
            while (count > 0);
            if (offset != buffer.Length)
            {
                byte[] dst = new byte[offset];
                Buffer.BlockCopy(buffer, 0, dst, 0, offset);
                buffer = dst;
            }
            return buffer;
        }

        public virtual char ReadChar()
        {
            int num = this.Read();
            if (num == -1)
            {
                throw new IOException("End of stream");
            }
            return (char) num;
        }

        /// <summary>
        /// A short read also yields a shorter array here. The copy length is 2 * num because
        /// BlockCopy counts bytes and each char is two bytes.
        /// </summary>
        public virtual char[] ReadChars(int count)
        {
            if (this.stream == null)
            {
                throw new IOException("Stream not open");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            char[] buffer = new char[count];
            int num = this.InternalReadChars(buffer, 0, count);
            if (num != count)
            {
                char[] dst = new char[num];
                Buffer.BlockCopy(buffer, 0, dst, 0, 2 * num);
                buffer = dst;
            }
            return buffer;
        }

        /// <summary>
        /// The decimal is four 32-bit words, lo, mid, hi and flags, each little-endian. In
        /// big-endian mode all 16 bytes are reversed first, so the stream must then hold flags, hi,
        /// mid and lo, each most-significant byte first.
        /// </summary>
        public virtual decimal ReadDecimal()
        {
            this.FillBuffer(0x10);
            if (bigEndian)
            {
                Array.Reverse(buffer, 0, 16);
            }
            int lo = buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
            int mid = buffer[4] | (buffer[5] << 8) | (buffer[6] << 16) | (buffer[7] << 24);
            int hi = buffer[8] | (buffer[9] << 8) | (buffer[10] << 16) | (buffer[11] << 24);
            int flags = buffer[12] | (buffer[13] << 8) | (buffer[14] << 16) | (buffer[15] << 24);
            // Bit 31 of flags is the sign and bits 16–23 the scale; e.g. flags 0x80020000 give a
            // negative value with two decimal places.
            bool isNegative = (flags & 0x80000000L) == 0x80000000L;
            byte scale = (byte) ((flags & 0x7fffffff) >> 0x10);
            return new decimal(lo, mid, hi, isNegative, scale);
        }

        /// <summary>
        /// Builds a 64-bit pattern with the low word from bytes 0–3 and the high word from bytes
        /// 4–7, then reinterprets the bits as a double with no numeric conversion.
        /// </summary>
        public virtual unsafe double ReadDouble()
        {
            this.FillBuffer(8);
            if (bigEndian)
            {
                Array.Reverse(buffer, 0, 8);
            }
            uint num = (uint) ((buffer[0] | (buffer[1] << 8)) | (buffer[2] << 0x10) | (buffer[3] << 0x18));
            ulong num2 = ((ulong) (uint) ((buffer[4] | (buffer[5] << 8)) | (buffer[6] << 0x10) | (buffer[7] << 0x18)) << 32) | num;
            return *((double*) &num2);
        }

        /// <summary>
        /// Example: stream bytes 0x34 0x12 read little-endian give 0x1234; in big-endian mode the
        /// bytes 0x12 0x34 are reversed first and give the same value.
        /// </summary>
        public virtual short ReadInt16()
        {
            this.FillBuffer(2);
            if (bigEndian) {
                Array.Reverse(buffer, 0, 2);
            }
            return (short) (this.buffer[0] | (this.buffer[1] << 8));
        }

        public virtual int ReadInt32()
        {
            this.FillBuffer(4);
            if (bigEndian) {
                Array.Reverse(buffer, 0, 4);
            }
            return ((((this.buffer[0] | (this.buffer[1] << 8)) | (this.buffer[2] << 0x10)) | (this.buffer[3] << 0x18)));
        }

        public virtual int ReadInt32(int count)
        {
            this.FillBuffer(count);
            if (bigEndian) {
                Array.Reverse(buffer, 0, count);
            }
            return (((this.buffer[0] | (this.buffer[1] << 8)) | (this.buffer[2] << 0x10)));
        }

        public virtual long ReadInt64(int len)
        {
            return ReadInt64_Internal(len);
        }

        /// <summary>
        /// Reads len bytes; the first four form the low 32 bits and bytes from index 4 onward form
        /// the high word. Example: len 6 with little-endian bytes 01 02 03 04 05 06 gives low
        /// 0x04030201 and high 0x0605, so the result is 0x0000060504030201.
        /// </summary>
        private long ReadInt64_Internal(int len)
        {
            this.FillBuffer(len);
            if (bigEndian) {
                // Only the len bytes just read are reversed, so the most-significant byte in the
                // stream ends up at the top of the value.
                Array.Reverse(buffer, 0, len);
            }
            uint num = (uint) ((buffer[0] | (buffer[1] << 8)) | (buffer[2] << 0x10) | (buffer[3] << 0x18));
            uint high = buffer[4];
            if ((len - 5) > 0)
            {
                for (int i = 0; i < (len-5); i++)
                {
                    high |= (uint) (buffer[i + 5] << (8 * (i + 1)));
                }
            }
            long highShifted = ((long) high) << 32;
            return highShifted | num;
        }

        public virtual sbyte ReadSByte()
        {
            this.FillBuffer(1);
            return (sbyte) this.buffer[0];
        }

        /// <summary>
        /// Same bit reinterpretation as ReadDouble, but for a 32-bit float.
        /// </summary>
        public virtual unsafe float ReadSingle()
        {
            this.FillBuffer(4);
            if (bigEndian)
            {
                Array.Reverse(buffer, 0, 4);
            }
            uint num = (uint) ((buffer[0] | (buffer[1] << 8)) | (buffer[2] << 0x10) | (buffer[3] << 0x18));
            return *((float*) &num);
        }

        /// <summary>
        /// The 7-bit encoded prefix is a length in bytes, not chars. The bytes are read in chunks
        /// of at most 128 and decoded into charBuffer. When the whole length arrives in the first
        /// read, the string is built directly; otherwise chunks go into a StringBuilder. Example: a
        /// 300-byte string is read as 128, 128 and 44. The shared decoder carries any multi-byte
        /// sequence split across a chunk boundary.
        /// </summary>
        public virtual string ReadString()
        {
            int num = 0;
            if (stream == null)
            {
                throw new IOException("Stream not open");
            }
            int num2 = Read7BitEncodedInt();
            if (num2 < 0)
            {
                throw new IOException("Invalid string length");
            }
            if (num2 == 0)
            {
                return string.Empty;
            }
            if (this.charBytes == null)
            {
                this.charBytes = new byte[MaxCharBytesSize];
            }
            if (this.charBuffer == null)
            {
                this.charBuffer = new char[this.maxCharsSize];
            }
            StringBuilder builder = null;
            do
            {
                int chLen = ((num2 - num) > MaxCharBytesSize) ? MaxCharBytesSize : (num2 - num);
                // If the stream ends before the prefixed length is met, an IOException is thrown
                // rather than a partial string returned.
                int num4 = stream.Read(this.charBytes, 0, chLen);
                if (num4 == 0)
                {
                    throw new IOException("End of stream");
                }
                int num5 = this.decoder.GetChars(this.charBytes, 0, num4, this.charBuffer, 0);
                if ((num == 0) && (num4 == num2))
                {
                    return new string(this.charBuffer, 0, num5);
                }
                if (builder == null)
                {
                    builder = new StringBuilder(num2);
                }
                builder.Append(this.charBuffer, 0, num5);
                num += num4;
            }
            while (num < num2);
            return builder.ToString();
        }

        public virtual ushort ReadUInt16()
        {
            this.FillBuffer(2);
            if (bigEndian) {
                Array.Reverse(buffer, 0, 2);
            }
            return (ushort) (this.buffer[0] | (this.buffer[1] << 8));
        }

        /// <summary>
        /// len picks the width. 4 gives the usual little-endian assembly. 3 places the bytes in
        /// bits 8–31 and leaves the low byte zero, e.g. 0x01 0x02 0x03 give 0x03020100. Any other
        /// width throws, but only after FillBuffer has already consumed len bytes.
        /// </summary>
        public virtual uint ReadUInt32(int len = 4)
        {
            this.FillBuffer(len);
            if (bigEndian) {
                Array.Reverse(buffer, 0, len);
            }
            if (len == 3)
                return (uint) (((this.buffer[0] << 8) | (this.buffer[1] << 16)) | (this.buffer[2] << 24));
            else if (len == 4) 
                return (uint) (((this.buffer[0] | (this.buffer[1] << 8)) | (this.buffer[2] << 0x10)) | (this.buffer[3] << 0x18));
            else 
                throw new Exception("Incorrect UINT32 Size");
        }

        /// <summary>
        /// Same bits as ReadInt64_Internal, reinterpreted as unsigned.
        /// </summary>
        public virtual ulong ReadUInt64(int len)
        {
            return (ulong) ReadInt64_Internal(len);
        }

        /// <summary>
        /// Same effect as Close: the underlying stream is closed along with the reader.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        public virtual ByteBufferStream BaseStream {
            get {
                return stream;
            }
        }
    }
}
