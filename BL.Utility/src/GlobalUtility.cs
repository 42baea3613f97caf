using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Utility
{
    /// <summary>
    /// How the feature code runs: normally, or under one of the test set-ups.
    /// </summary>
    public enum TestModeEnum
    {
        None,
        Constructor,
        ControlledTestMode,
        FakeData
    }

    /// <summary>
    /// Process-wide settings and helpers of the BL.
    /// </summary>
    public static partial class GlobalUtility
    {
        /// <summary>
        /// The test set-up the process runs under; None when it runs normally.
        /// </summary>
        public static TestModeEnum FeatureTestMode { get; set; }

        #region public method
        /// <summary>
        /// Compares two codeplug versions ("R15.00.00"): less than 0 when the first is older, 0 when they are the
        /// same, more than 0 when it is newer. An empty version is the default version.
        /// </summary>
        public static int CompareVersion(string version1, string version2)
        {
            return new BLVersion(version1).CompareTo(new BLVersion(version2));
        }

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
        #endregion
    }
}
