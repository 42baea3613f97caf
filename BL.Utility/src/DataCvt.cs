using System;
using System.Globalization;
using System.Text;

namespace BL.Utility
{
    /// <summary>
    /// Conversions between the BL's raw data and its text forms.
    /// </summary>
    public static class DataCvt
    {
        #region public method
        /// <summary>
        /// Writes each byte as two upper-case hex digits; null gives an empty string.
        /// </summary>
        public static string ConvertByteArrayToHexString(byte[] data)
        {
            if (data == null)
                return string.Empty;

            StringBuilder hex = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
            {
                hex.Append(b.ToString("X2"));
            }

            return hex.ToString();
        }
        /// <summary>
        /// Writes a whole number into the byte array, most significant byte first, filling the whole array.
        /// </summary>
        public static void ConvertNum2ByteArray(object value, byte[] data)
        {
            ulong number = unchecked((ulong)System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            for (int i = data.Length - 1; i >= 0; i--)
            {
                data[i] = (byte)(number & 0xFF);
                number >>= 8;
            }
        }

        /// <summary>
        /// Reads the byte array as a whole number, most significant byte first, and gives it as the number type.
        /// </summary>
        public static object ConvertByteArray2Num(byte[] data, Type numberType)
        {
            ulong number = 0;
            if (data != null)
            {
                foreach (byte b in data)
                {
                    number = (number << 8) | b;
                }
            }

            if (numberType == typeof(ulong))
                return number;

            return System.Convert.ChangeType(unchecked((long)number), numberType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A codeplug frequency counts steps of 5 Hz: gives it in MHz, or in kHz when kiloHertz is set.
        /// </summary>
        public static double FrequencyConvertFromCP2GUI(object cpValue, bool kiloHertz)
        {
            double hertz = System.Convert.ToDouble(cpValue, System.Globalization.CultureInfo.InvariantCulture) * 5;
            return hertz / (kiloHertz ? 1000.0 : 1000000.0);
        }
        #endregion
    }
}
