using System;

namespace BL.Compile.Core.Ish.Layouts
{
    /// <summary>
    /// Specifies application of mask.
    /// </summary>
    public enum MaskApplication
    {
        /// <summary>
        /// Mask is applied on packing.
        /// </summary>
        Pack,

        /// <summary>
        /// Mask is applied on unpacking.
        /// </summary>
        Unpack
    }

    /// <summary>
    /// Provides application mask information.
    /// </summary>
    /// <typeparam name="T">Type of bitmask, such as byte or uint.</typeparam>
    public interface INumericMask<T> 
        where T : struct, IComparable<T>
    {
        /// <summary>
        /// Gets 0-based first bit offset of bitmask within field in bytes.
        /// </summary>
        int BitOffset { get; }

        /// <summary>
        /// Gets number of bits in bitmask within field in bytes.
        /// </summary>
        int BitSize { get; }

        /// <summary>
        /// Gets 0-based maximum bit offset of bitmask within field in bytes.
        /// </summary>
        int MaxBitOffset { get; }

        /// <summary>
        /// Gets maximum number of bits in bitmask within field in bytes.
        /// </summary>
        int MaxBitSize { get; }

        /// <summary>
        /// Gets bit shift count of bitmask within field in bytes.
        /// </summary>
        int Shift { get; }

        /// <summary>
        /// Gets mask.
        /// </summary>
        T Mask { get; }

        /// <summary>
        /// Applies mask to specified value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="application">Application of mask.</param>
        /// <returns>Masked value.</returns>
        T Apply(T value, MaskApplication application);
    }
}
