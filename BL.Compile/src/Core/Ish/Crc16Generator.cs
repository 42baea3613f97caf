namespace BL.Compile.Core.Ish
{
    using System;

    /// <summary>
    /// Computes the 16-bit CRC of ISH items (polynomial 0x9C05, most significant bit first, initial value 0).
    /// </summary>
    public class Crc16Generator : ICrcGenerator<ushort>
    {
        private const int PolynomialValue = 0x9C05;
        private static readonly ushort[] Table = CreateTable();

        public CrcPolynomial Polynomial
        {
            get { return CrcPolynomial.V16Silicon; }
        }

        public ushort Compute(byte[] buffer, int index, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (index < 0 || count < 0 || index + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            ushort crc = 0;
            for (int i = index; i < index + count; i++)
            {
                crc = (ushort)((crc << 8) ^ Table[((crc >> 8) ^ buffer[i]) & 0xFF]);
            }
            return crc;
        }

        /// <summary>
        /// CRC of the stream from its position to its end; the position moves to the end.
        /// </summary>
        public ushort Compute(ByteBufferStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            return this.Compute((int)(stream.Length - stream.Position), stream);
        }

        /// <summary>
        /// CRC of the next length bytes of the stream; the position moves past them.
        /// </summary>
        public ushort Compute(int length, ByteBufferStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            byte[] data = new byte[length];
            int read = stream.Read(data, 0, length);
            if (read != length)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            return this.Compute(data, 0, length);
        }

        /// <summary>
        /// The form the block handlers call.
        /// </summary>
        public ushort Compute(ByteBufferStream stream, int length)
        {
            return this.Compute(length, stream);
        }

        private static ushort[] CreateTable()
        {
            ushort[] table = new ushort[256];
            for (int i = 0; i < 256; i++)
            {
                int crc = i << 8;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (crc << 1) ^ PolynomialValue : crc << 1;
                }
                table[i] = (ushort)crc;
            }
            return table;
        }
    }
}
