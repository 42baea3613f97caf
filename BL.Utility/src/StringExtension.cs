using System;
using System.Globalization;

namespace BL.Utility
{
    /// <summary>
    /// Parsing of the invariant text forms of field values.
    /// </summary>
    public static class StringExtension
    {
        #region public method
        /// <summary>
        /// The value that the invariant text stands for; the type's default when the text is empty or not a T.
        /// </summary>
        public static T TryParseEx<T>(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return default(T);

            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum)
                    return (T)Enum.Parse(type, value.Trim(), true);

                return (T)Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return default(T);
            }
            catch (InvalidCastException)
            {
                return default(T);
            }
            catch (OverflowException)
            {
                return default(T);
            }
            catch (ArgumentException)
            {
                return default(T);
            }
        }
        #endregion
    }
}
