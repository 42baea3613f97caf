using BL.Compile.Interface;

namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Provides basic properties of ISH items.
    /// </summary>
    public interface IIshItem
    {
        /// <summary>
        /// Gets ISH item name.
        /// </summary>
        IshItemName Name { get; }

        /// <summary>
        /// Gets length, in bytes, of item.
        /// </summary>
        int Length { get; }
    }
}
