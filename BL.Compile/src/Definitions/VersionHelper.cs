/*
 * Compares version strings in which "start-end" is a half-open range [start, end) and any other
 * string is a single version. Parsing and ordering come from BLVersion. Equality of single
 * versions strips tags with GlobalUtility.RemoveVersionTag first. IsVersionOverlapped derives its
 * bounds from GetStartVersion and GetEndVersion.
 */
using System;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Utility;

namespace BL.Compile.Definitions
{
    public class VersionHelper
    {
        private const char VersionRangeFlag = '-';

        public static bool IsMatched(string source, string target)
        {
            // A range source tests whether target lies inside it; a single source tests
            // tag-stripped equality.
            return IsRangeVersion(source) ? IsInRangeVersion(source, target) : IsEqual(source, target);
        }

        public static bool IsNotMatchedVersion(string source, string target)
        {
            BLVersion targetVer = new BLVersion(target);
            // A range source fails when target lies outside it. A single default version never
            // fails. Any other single source fails only when it is greater than target.
            if (IsRangeVersion(source))
                return !IsInRangeVersion(source, target);
            else
                return IsDefaultVersion(source) ? false : (new BLVersion(source) > targetVer);
        }

        public static bool IsMatchedVersion(string source, string target)
        {
            BLVersion targetVer = new BLVersion(target);
            // A single source matches when it is at or below target. Unlike IsNotMatchedVersion,
            // there is no default-version case here.
            return IsRangeVersion(source) ? IsInRangeVersion(source, target) : (new BLVersion(source) <= targetVer);
        }

        public static bool IsBaselineVersion(string p, string baselineVer)
        {
            //  [=6.1]
            //  - [6.0 - 6.2] 
            //  - [6.1 - REFERENCE]
            //  - [BASELINE - 6.3]

            if (IsRangeVersion(p))
            {
                // A range never counts as baseline, whatever its bounds.
                return false;
            }

            return IsDefaultVersion(p) || IsMatchedVersion(p, baselineVer);
        }

        public static bool IsDefaultVersion(string p)
        {
            // Prefixes RELEASE_TAG before parsing, then compares the parsed version with
            // BLVersion.DefaultVersion.
            if (new BLVersion(RELEASE_TAG + p).version == BLVersion.DefaultVersion) 
            {
                return true;
            }
            return false;
        }

        public static bool IsEqual(string source, string target)
        {
            return (GlobalUtility.RemoveVersionTag(source) == GlobalUtility.RemoveVersionTag(target));
        }

        public static bool IsEqual(BLVersion source, BLVersion target)
        {
            return GlobalUtility.TrimVersion(source) == GlobalUtility.TrimVersion(target);
        }

        /// <summary>
        /// IsVersionOverlapped
        /// </summary>
        public static bool IsVersionOverlapped(string version1, string version2)
        {
            BLVersion v1Front = new BLVersion(GetStartVersion(version1));
            BLVersion v2Front = new BLVersion(GetStartVersion(version2));
            BLVersion low = null;
            BLVersion end = null;
            BLVersion high = null;
            // The version with the earlier start supplies low and end, and the other supplies
            // high. On equal starts version1 counts as earlier.
            if (v1Front <= v2Front)
            {
                low = new BLVersion(GetStartVersion(version1));
                end = new BLVersion(GetEndVersion(version1));
                high = new BLVersion(GetStartVersion(version2));
            }
            else
            {
                low = new BLVersion(GetStartVersion(version2));
                end = new BLVersion(GetEndVersion(version2));
                high = new BLVersion(GetStartVersion(version1));
            }
            // When the earlier version is a range, the versions overlap if the later start is
            // below its exclusive end, so "A-B" and "B-C" do not overlap. Otherwise they overlap
            // only when both starts are equal.
            if (IsRangeVersion(v1Front <= v2Front ? version1 : version2))
                return high < end;
            else
                return IsEqual(low.ToString(), high.ToString());
        }

        public static bool IsInRangeVersion(string rangeVer, string source)
        {
            BLVersion baseRelease = new BLVersion(source);
            // Splitting on '-' gives the parts. Only the first two are used, so "A-B-C" is read as
            // A to B. An input without '-' throws IndexOutOfRangeException on versionRange[1].
            string[] versionRange = rangeVer.Split(VersionRangeFlag);

            // An empty side, as in "-A" or "A-", throws "Invalid Range Version".
            if (string.IsNullOrEmpty(versionRange[0]) || string.IsNullOrEmpty(versionRange[1]))
            {
                throw new Exception("Invalid Range Version");
            }
            BLVersion start = new BLVersion(versionRange[0]);
            BLVersion end = new BLVersion(versionRange[1]);
            // start is inclusive and end is exclusive.
            return (baseRelease >= start && baseRelease < end);
        }

        public static bool IsRangeVersion(string version)
        {
            // Any '-' anywhere makes the string a range.
            return version.Contains(VersionRangeFlag);
        }

        //GetStartVersion&GetEndVersion
        public static string GetStartVersion(string ver)
        {
            if (!IsRangeVersion(ver))
                return GlobalUtility.RemoveVersionTag(ver);
            int index = ver.IndexOf(VersionRangeFlag);
            return GlobalUtility.RemoveVersionTag(ver.Substring(0, index));
        }

        public static string GetEndVersion(string ver)
        {
            if (!IsRangeVersion(ver))
                return GlobalUtility.RemoveVersionTag(ver);
            int index = ver.IndexOf(VersionRangeFlag);
            // Everything after the first '-' is the end, with its tag removed.
            return GlobalUtility.RemoveVersionTag(ver.Substring(index + 1));
        }

        /// <summary>
        /// Prefix used only by IsDefaultVersion before parsing.
        /// </summary>
        private static string RELEASE_TAG = "R";
    }
}
