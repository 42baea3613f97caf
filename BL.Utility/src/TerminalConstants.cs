/*
 * String constants for the field names that constraints look up across record sets, each value
 * spelled exactly as its own identifier. Callers use these instead of literals, so one spelling
 * serves every use. A change here changes the text every caller compares with, so the value has to
 * keep matching the metadata's name.
 */
namespace BL.Utility
{
    /// <summary>
    /// Names of the radio-wide and trunking fields that the constraints read across record sets, as the metadata
    /// names them.
    /// </summary>
    public static class TerminalConstants
    {
        /// <summary>
        /// The trailing underscore and number are part of each name and stay in the value.
        /// </summary>
        public const string RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911 = "RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911";
        public const string RadInfoLabtoolH37G50Smartnet_A8184 = "RadInfoLabtoolH37G50Smartnet_A8184";
        public const string RadInfoLabtoolH38G51Smartzone_A8185 = "RadInfoLabtoolH38G51Smartzone_A8185";
        public const string RadInfoLabtoolProductModelIdentifier_A37178 = "RadInfoLabtoolProductModelIdentifier_A37178";
        public const string TrkPerGeneralSystem_A9237 = "TrkPerGeneralSystem_A9237";
        /// <summary>
        /// This one and TrkSysFixedNetworkEquipment_42165 have digits with no letter after the
        /// underscore, and the values keep that spelling.
        /// </summary>
        public const string TrkPerTalkgroup_42163 = "TrkPerTalkgroup_42163";
        public const string TrkSysFeaturesChannel_A7647 = "TrkSysFeaturesChannel_A7647";
        public const string TrkSysFeaturesZone_A9717 = "TrkSysFeaturesZone_A9717";
        public const string TrkSysFixedNetworkEquipment_42165 = "TrkSysFixedNetworkEquipment_42165";
        public const string TrkSysGeneralCoverageType_A7782 = "TrkSysGeneralCoverageType_A7782";
        public const string TrkSysGeneralKeyofTrunkingTalkgroup_A20742 = "TrkSysGeneralKeyofTrunkingTalkgroup_A20742";
        public const string ZnChanCfgChannelsPersonality_A8698 = "ZnChanCfgChannelsPersonality_A8698";
        public const string ZnChanCfgChannelsTalkgroup_A9276 = "ZnChanCfgChannelsTalkgroup_A9276";
        public const string ZnChanCfgZoneDynamicZoneEnable_A41257 = "ZnChanCfgZoneDynamicZoneEnable_A41257";
        public const string ZoneChannelAssignmentRSIMode_A41831 = "ZoneChannelAssignmentRSIMode_A41831";
    }
}
