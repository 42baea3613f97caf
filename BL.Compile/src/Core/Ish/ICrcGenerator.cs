using System;
using System.Linq;

namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Provides CRC computing on byte buffers or byte buffer stream.
    /// </summary>
    /// <typeparam name="T">CRC result type.</typeparam>
    public interface ICrcGenerator<T>
    {
        /// <summary>
        /// Gets polynomial with which create instance was created.
        /// </summary>
        CrcPolynomial Polynomial { get; }

        /// <summary>
        /// Computes CRC on byte array.
        /// </summary>
        /// <param name="buffer">Byte array.</param>
        /// <param name="index">Specified position from which to compute.</param>
        /// <param name="count">Number of bytes to compute.</param>
        /// <returns>Computed CRC.</returns>
        T Compute(byte[] buffer, int index, int count);

        /// <summary>
        /// Computes CRC on a byte stream.
        /// </summary>
        /// <param name="stream">Byte stream</param>
        /// <returns>Computed CRC.</returns>
        T Compute(ByteBufferStream stream);

        /// <summary>
        /// Computes CRC on a byte stream.
        /// </summary>
        /// <param name="length">Number of bytes to compute.</param>
        /// <param name="stream">Byte stream.</param>
        /// <returns>Computed CRC.</returns>
        T Compute(int length, ByteBufferStream stream);
    }
}
