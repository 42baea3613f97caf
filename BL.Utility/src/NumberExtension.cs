using System;
using System.Globalization;

namespace BL.Utility
{
    /// <summary>
    /// Conversions of numbers that the metadata holds as double (a field's step, a range's ends).
    /// </summary>
    public static class NumberExtension
    {
        #region public method
        /// <summary>
        /// The value as a T (int, decimal, ...); the type's default when it does not fit.
        /// </summary>
        public static T TryParseEx<T>(this double value)
        {
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return default(T);
            }
            catch (OverflowException)
            {
                return default(T);
            }
        }
        #endregion
    }
}
