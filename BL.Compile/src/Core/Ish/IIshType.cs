using System;

namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Specifies instantiation quantity of ISH item.
    /// </summary>
    public enum Instantiation
    {
        /// <summary>
        /// Single instance of ISH item is allowed.
        /// </summary>
        Single,

        /// <summary>
        /// Multiple instances of ISH item is allowed.
        /// </summary>
        Multiple
    }

    /// <summary>
    /// Provides name and value information of ISH item type.  
    /// </summary>
    public interface IIshType
    {
        /// <summary>
        /// Gets name of ISH type.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets value of ISH type.
        /// </summary>
        int Value { get; }

        /// <summary>
        /// Gets a value indicating if multiple instances of ISH item is allowed.
        /// </summary>
        bool IsSingleInstance { get; }

        /// <summary>
        /// Gets ISH partition.
        /// </summary>
        Partition Partition { get; }
    }
}
