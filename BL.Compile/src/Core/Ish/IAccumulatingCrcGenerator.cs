using System;

namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Provides CRC computing, using specified polynomial, following accumulating model where 
    /// a value is added and computing can be performed repetitively.
    /// </summary>
    /// <typeparam name="T">CRC result type.</typeparam>
    public interface IAccumulatingCrcGenerator<T> : IDisposable
    {
        /// <summary>
        /// Gets polynomial with which create instance was created.
        /// </summary>
        CrcPolynomial Polynomial { get; }

        /// <summary>
        /// Adds value to compute.
        /// </summary>
        /// <param name="value">The value to add.</param>
        void Add(object value);

        /// <summary>
        /// Computes CRC.
        /// </summary>
        /// <returns>Computed CRC.</returns>
        T Compute();
    }
}
