/*
 * Collects string identifiers, one per constant, each value spelled exactly like its field name.
 * Because they are const, the compiler copies the text into every assembly that references them,
 * so changing a value requires rebuilding those callers.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonSharedSets
    {
        #region Constant members
        
        public const string CommonTypeIITrunkingSystem  = "CommonTypeIITrunkingSystem";
        public const string CommonTypeIITrunkingTalkgroup  = "CommonTypeIITrunkingTalkgroup";
        public const string CommonTypeIITrunkingPersonality  = "CommonTypeIITrunkingPersonality";
        public const string CommonTypeIITrkPreferredSite  = "CommonTypeIITrkPreferredSite";
        public const string CommonTypeIIFixedNetworkEquipment  = "CommonTypeIIFixedNetworkEquipment";
        public const string CommonTypeIIFNESiteAlias  = "CommonTypeIIFNESiteAlias";
        public const string CommonTypeIIFNEControlChannel  = "CommonTypeIIFNEControlChannel";
        public const string CommonTypeIIFNEOBTChanAssign  = "CommonTypeIIFNEOBTChanAssign";
        public const string CommonTypeIIFNETalkgroup  = "CommonTypeIIFNETalkgroup";
        public const string CommonTypeIIFNEMessageAlias  = "CommonTypeIIFNEMessageAlias";
        public const string CommonTypeIIFNEStatusAlias  = "CommonTypeIIFNEStatusAlias";
        /// <summary>
        /// Unlike its neighbours, this value has no TypeII segment. Several values, this one
        /// included, equal the name of a Set class in this namespace with the Set suffix removed.
        /// </summary>
        public const string CommonTrunkingWide  = "CommonTrunkingWide";
        public const string CommonTypeIITrunkingOneTouch  = "CommonTypeIITrunkingOneTouch";
        
        #endregion
    }
}
