/*
 * Holds the site alias key strings. SiteID maps to a string naming SiteAliasNumber, and the last
 * three are upper-case tokens whose constant names equal their values.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIIFNESiteAliasSet
	{
		public CommonTypeIIFNESiteAliasSet() {}

        public const string SiteID = "TrkSysSiteAliasSiteAliasNumber_A9145";
        public const string SiteAliasText = "TrkSysSiteAliasSiteAliasText_A9146";
        public const string TRKSSITEALELL_HMRASWACNID = "TRKSSITEALELL_HMRASWACNID";
        public const string TRKSSITEALELL_SYSID = "TRKSSITEALELL_SYSID";
        public const string TRKSSITEALELL_RFSSID = "TRKSSITEALELL_RFSSID";
	}
}
