// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the codeplug version ("R15.00.00").
using System;
using System.Globalization;
using System.Linq;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A codeplug version. Its text is "R" and two-digit numbers joined by dots ("R15.00.00"); the leading letters
    /// are optional when it is read. An empty or unreadable text gives the default version.
    /// </summary>
    [Serializable]
    public partial class BLVersion : IComparable<BLVersion>, IComparable
    {
        public static readonly Version DefaultVersion = new Version(0, 0);

        public static readonly BLVersion DefaultBLVersion = new BLVersion();

        public Version version;

        public BLVersion()
        {
            version = DefaultVersion;
        }

        public BLVersion(string text)
        {
            version = Parse(text);
        }

        #region public method
        public int CompareTo(BLVersion other)
        {
            return version.CompareTo(other == null ? DefaultVersion : other.version);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as BLVersion);
        }

        /// <summary>
        /// True when both have the same major and middle (minor) numbers, whatever follows.
        /// </summary>
        public bool EqualsMajMid(BLVersion other)
        {
            return other != null && version.Major == other.version.Major && version.Minor == other.version.Minor;
        }

        /// <summary>
        /// The release this version belongs to: its major and middle numbers only.
        /// </summary>
        public BLVersion Trim()
        {
            return new BLVersion { version = new Version(version.Major, version.Minor) };
        }

        public override bool Equals(object obj)
        {
            BLVersion other = obj as BLVersion;
            return other != null && version.Equals(other.version);
        }

        public override int GetHashCode()
        {
            return version.GetHashCode();
        }

        public override string ToString()
        {
            int[] parts = { version.Major, version.Minor, version.Build, version.Revision };
            return "R" + string.Join(".", parts.Where(p => p >= 0).Select(p => p.ToString("00", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The version as its standard dotted text, e.g. "10.5.0".
        /// </summary>
        public string ToStandVersionString()
        {
            return version.ToString();
        }

        public static bool operator ==(BLVersion left, BLVersion right)
        {
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(BLVersion left, BLVersion right)
        {
            return !(left == right);
        }

        public static bool operator <(BLVersion left, BLVersion right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator >(BLVersion left, BLVersion right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator <=(BLVersion left, BLVersion right)
        {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >=(BLVersion left, BLVersion right)
        {
            return left.CompareTo(right) >= 0;
        }
        #endregion

        #region private method
        private static Version Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultVersion;

            Version parsed;
            return Version.TryParse(text.Trim().TrimStart('R', 'r', 'V', 'v'), out parsed) ? parsed : DefaultVersion;
        }
        #endregion
    }
}
