using System;
using System.Globalization;

namespace BL.Utility
{
    /// <summary>
    /// Process-wide settings and version helpers of the BL.
    /// </summary>
    public static class GlobalUtility
    {
        /// <summary>
        /// The test mode that the process runs in; None in the product.
        /// </summary>
        public static TestModeEnum FeatureTestMode { get; set; }

        #region public method
        /// <summary>
        /// Drops the letters before a version's first digit: "R15.00.00" gives "15.00.00".
        /// </summary>
        public static string RemoveVersionTag(string version)
        {
            if (string.IsNullOrEmpty(version))
                return version;

            int start = 0;
            while (start < version.Length && !char.IsDigit(version[start]))
            {
                start++;
            }

            return version.Substring(start);
        }

        /// <summary>
        /// Compares two versions ("R15.00.00", "15.1") part by part as numbers, without their tags; a missing
        /// part counts 0 and an empty version is the lowest. Less than 0 when the first is older.
        /// </summary>
        public static int CompareVersion(string first, string second)
        {
            string[] a = SplitVersion(first);
            string[] b = SplitVersion(second);
            if (a.Length == 0 || b.Length == 0)
                return a.Length.CompareTo(b.Length);

            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x = i < a.Length ? ParsePart(a[i]) : 0;
                int y = i < b.Length ? ParsePart(b[i]) : 0;
                if (x != y)
                    return x.CompareTo(y);
            }

            return 0;
        }
        #endregion

        #region private method
        private static string[] SplitVersion(string version)
        {
            string plain = RemoveVersionTag(version);
            return string.IsNullOrEmpty(plain) ? new string[0] : plain.Trim().Split('.');
        }

        private static int ParsePart(string part)
        {
            int value;
            return int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
        #endregion
    }
}
