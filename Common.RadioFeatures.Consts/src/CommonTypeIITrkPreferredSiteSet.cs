/*
 * Holds key strings for a preferred site entry: status, site ID, system ID, RFSS ID and RASWACNID,
 * plus four upper-case system ID tokens.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIITrkPreferredSiteSet
	{
		public CommonTypeIITrkPreferredSiteSet() {}
        
        public const string PreferredStatus = "TrkPerPreferredSitesPreferredStatus_A8734";
        public const string SiteID = "TrkPerPreferredSitesSiteID_A9151";
        public const string SystemID = "TrkPerPreferredSitesSystemID_A19466";
        /// <summary>
        /// The numbered tokens are declared in the order 2, 1, 4, 3. Declaration order of const
        /// members has no effect, so only the string values matter.
        /// </summary>
        public const string TRKPPSLELL_SYSID2 = "TRKPPSLELL_SYSID2";
        public const string TRKPPSLELL_SYSID1 = "TRKPPSLELL_SYSID1";
        public const string TRKPPSLELL_SYSID4 = "TRKPPSLELL_SYSID4";
        public const string TRKPPSLELL_SYSID3 = "TRKPPSLELL_SYSID3";
        public const string RASWACNID = "TrkPerPreferredSitesRASWACNID_A20445";
        public const string RFSSID = "TrkPerPreferredSitesSystemIDRFSSID_A9240";
	}
}
