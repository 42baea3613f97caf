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
