using BL.Compile.Core;

namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Specifies polynomial for computing CRC.
    /// </summary>
    public enum CrcPolynomial
    {
        /// <summary>
        /// Initialization enum
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// Polynomial = 0x9C05, length=16.
        /// </summary>
        V16Silicon = 1,
    }
}

namespace BL.Compile.Core
{
    /// <summary>
    /// Provides CRC polynomial information.
    /// </summary>
    public interface ICrcPolynomial
    {
        /// <summary>
        /// Gets polynomial value.
        /// </summary>
        int Value { get; }

        /// <summary>
        /// Gets length, in bits, of polynomial.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Gets description of polynomial.
        /// </summary>
        string Description { get; }
    }
}
