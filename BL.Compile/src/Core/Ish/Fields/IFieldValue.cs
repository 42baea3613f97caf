using System;

namespace BL.Compile.Core.Ish.Fields
{
    /// <summary>
    /// Provides field value.
    /// </summary>
    public interface IFieldValue
    {
        /// <summary>
        /// Gets field value.
        /// </summary>
        object FieldValue { get; }
    }

    /// <summary>
    /// Provides typed field value.
    /// </summary>
    /// <typeparam name="T">Type of value.</typeparam>
    public interface IFieldValue<T>
    {
                /// <summary>
        /// Gets or sets field value.
        /// </summary>
        T Value { get; set; }
    }
}
