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
