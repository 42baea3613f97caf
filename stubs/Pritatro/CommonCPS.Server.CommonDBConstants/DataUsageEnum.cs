// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: what a sync map item is used for.
using System;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// A sync map item names one of the first five uses; a query names the uses it wants, so an item answers a query
    /// when the two share a bit.
    /// </summary>
    [Flags]
    public enum DataUsageEnum
    {
        /// <summary>Kept the same in the configuration and the radio, both ways.</summary>
        SyncCPS_Radio = 0x01,
        /// <summary>Written from the configuration to the radio only.</summary>
        One_Way_PCS_to_Radio = 0x02,
        /// <summary>Of the radio alone (serial number, ...), not of the configuration.</summary>
        Radio_Specific = 0x04,
        /// <summary>Kept beside the radio but not part of converting it.</summary>
        NotAboutRadioConvert = 0x08,
        /// <summary>A source of the options the configuration needs.</summary>
        OptionAsSyncSource = 0x10,

        // queries
        RadioConvert = SyncCPS_Radio | One_Way_PCS_to_Radio | Radio_Specific,
        NonRuntimeDataUsage = SyncCPS_Radio | One_Way_PCS_to_Radio,
        DataUsage_ForMobileRadio = SyncCPS_Radio | One_Way_PCS_to_Radio,
        GenerateServerData = SyncCPS_Radio | One_Way_PCS_to_Radio | OptionAsSyncSource,
        GenerateOPListData = SyncCPS_Radio | OptionAsSyncSource
    }
}
