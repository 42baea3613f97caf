using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Utility
{
    public static partial class GlobalUtility
    {
        /// <summary>
        /// A version's text without its tag and in its full form, as the CP layouts write versions:
        /// "R1.0.0" and "R01.00.00" both give "01.00.00".
        /// </summary>
        public static string TrimVersion(string version)
        {
            return TrimVersion(new BLVersion(version));
        }

        public static string TrimVersion(BLVersion version)
        {
            return RemoveVersionTag((version ?? BLVersion.DefaultBLVersion).ToString());
        }
    }
}
