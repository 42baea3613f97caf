/*
 * Gathers the key strings for system-wide equipment settings in three groups: general system
 * values, channel setup values and digital transmit values. These groups match the General,
 * TypeIIChannelSetup and Digital segments inside the strings. In the first group, NetworkID is the
 * exception: its string carries a Labtool segment instead.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIIFixedNetworkEquipmentSet
	{
		public CommonTypeIIFixedNetworkEquipmentSet() {}
		
        public const string CoverageType = "TrkSysGeneralCoverageType_A7782";
        public const string ConnectToneHz = "TrkSysGeneralConnectToneHz_A7710";
        public const string FailsoftConnectToneHz = "TrkSysGeneralFailsoftConnectToneHz_A8007";
        public const string NetworkID = "TrkSysLabtoolNetworkID_A8565";
        public const string SystemID = "TrkSysGeneralSystemID_A9239";
        public const string TypeIIFrequencyBand = "TrkSysGeneralTypeIIFrequencyBand_A12491";
        public const string SystemKeyPresent = "TrkSysGeneralSystemKeyPresent_A9241";
        public const string RFSSDebounceTimersec = "TrkSysGeneralRFSSDebounceTimersec_A8979";
        public const string RFSSResponseTimems = "TrkSysGeneralRFSSResponseTimems_A8981";
        public const string SystemKeyType = "TrkSysGeneralSystemKeyType_A38853";
        /// <summary>
        /// This value breaks the usual pattern, with an FNE_ prefix and an RMOnlyField ending
        /// instead of a numeric suffix.
        /// </summary>
        public const string AllowLegacySoftwareKey = "FNE_AllowLegacySoftwareKey_RMOnlyField";

        public const string ChannelAssignmentType = "TrkSysTypeIIChannelSetupChannelAssignmentType_A7652";
        public const string ChannelBandwidthkHz = "TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654";
        public const string LegacyTransitSystem = "TrkSysTypeIIChannelSetupLegacyTransitSystem_A8429";
        public const string NPSPACChannelBandwidthkHz = "TrkSysTypeIIChannelSetupNPSPACChannelBandwidthkHz_A8571";
        public const string SplinterChannel = "TrkSysTypeIIChannelSetupSplinterChannel_A9175";
        /// <summary>
        /// This is an upper-case token whose constant name equals its value, placed among the
        /// descriptive channel setup keys.
        /// </summary>
        public const string TRKS_SHFBPALLW = "TRKS_SHFBPALLW";

        public const string AdaptivePower = "TrkSysDigitalAdaptivePower_A7509";
        public const string DigitalModulatorType = "TrkSysDigitalDigitalModulatorType_A7858";
        public const string FDMAFrameSyncNIDBERThreshold = "TrkSysDigitalFDMAFrameSyncNIDBERThreshold_A8159";
        public const string PreambleLength = "TrkSysDigitalPreambleLength_A8722";
        public const string HighDeviationTx = "TrkSysDigitalHighDeviationTx_A19314";  
	}
}
