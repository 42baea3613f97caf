/*
 * Maps readable constant names to the exact key strings for trunking-wide settings. Two key styles
 * appear: long descriptive strings ending in an underscore and a number, and short upper-case
 * tokens with TRKR_ or TRKSZE_ prefixes. Each constant name is only an alias and often differs
 * from its string in prefix, casing or wording. Renaming a field therefore leaves the key
 * unchanged, while editing a string changes what is looked up. Because the members are const,
 * callers compiled against an old value keep it until they are rebuilt.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrunkingWideSet
    {
        #region Constant members
        
        public const string PhoneAutoDialHoldoffms  = "TrkWideGeneralPhoneAutoDialHoldoffms_A7506";
        public const string EmergencyBlockedInFailsoft  = "TrkWideGeneralEmergencyBlockedInFailsoft_A7934";
        public const string IndividualCallMaxTargetRingTimesec  = "TrkWideGeneralIndividualCallMaxTargetRingTimesec_A8290";
        public const string PrivateCallMaxInitialRingsec  = "TrkWideGeneralPrivateCallMaxInitialRingsec_A8758";
        public const string AFCDisable  = "TrkWideGeneralAFCDisable_A41850";
        /// <summary>
        /// This suffix has no A before its number, unlike the rest of the group, so the strings
        /// share no single format and must be copied verbatim.
        /// </summary>
        public const string BypassQuickKeyVoiceChannelAccess  = "TrkWideGeneralBypassQuickKeyVoiceChannelAccess_42447";

        /// <summary>
        /// The SMARTZone prefix exists only in the constant names; the strings start with TrkWide,
        /// so a text search of the values for SMARTZone finds none of these keys.
        /// </summary>
        public const string SMARTZoneFilterConstantsFilterConstantK1  = "TrkWideFilterConstantsFilterConstantK1_A8114";
        public const string SMARTZoneFilterConstantsFilterConstantK2  = "TrkWideFilterConstantsFilterConstantK2_A8115";
        public const string SMARTZoneFilterConstantsFilterConstantK3  = "TrkWideFilterConstantsFilterConstantK3_A8116";

        /// <summary>
        /// Despite their ThresholdConstants names, these keys carry the FilterConstants segment in
        /// their strings, the same segment as the K1 to K3 keys above.
        /// </summary>
        public const string SMARTZoneThresholdConstantsFilterThresholdConstantT1  = "TrkWideFilterConstantsFilterThresholdConstantT1_A8117";
        public const string SMARTZoneThresholdConstantsFilterThresholdConstantT2  = "TrkWideFilterConstantsFilterThresholdConstantT2_A8118";
        public const string SMARTZoneThresholdConstantsFilterThresholdConstantT3  = "TrkWideFilterConstantsFilterThresholdConstantT3_A8119";

        /// <summary>
        /// The string drops the sec unit that the constant name carries.
        /// </summary>
        public const string DesenseTimersec  = "TrkWideRSSIThresholdsDesenseTimer_A7828";          
        
        public const string SMARTZoneRSSIThresholdsRSSIAcceptableThreshold  = "TrkWideRSSIThresholdsRSSIAcceptableThreshold_A8989";
        public const string SMARTZoneRSSIThresholdsRSSIExcellentThreshold  = "TrkWideRSSIThresholdsRSSIExcellentThreshold_A8991";
        public const string SMARTZoneRSSIThresholdsRSSIGoodThreshold  = "TrkWideRSSIThresholdsRSSIGoodThreshold_A8992";
        public const string SMARTZoneRSSIThresholdsRSSIVeryGoodThreshold  = "TrkWideRSSIThresholdsRSSIVeryGoodThreshold_A8996";
        public const string SMARTZoneRSSIThresholdsStrongSignalRoaming  = "TrkWideRSSIThresholdsStrongSignalRoaming_A24630";
        public const string RSSIOSPCounter  = "TrkWideRSSIThresholdsRSSIOSPCounter_A8994";              
        public const string RSSIOSWCounter  = "TrkWideRSSIThresholdsRSSIOSWCounter_A8995";

        public const string FrameSyncSeekPeriodms  = "TrkWideCAIDataFrameSyncSeekPeriodms_A8146";
        /// <summary>
        /// Casing differs between name and value here (Patiencesec versus PatienceSec, and Rangems
        /// versus RangeMs below), so the value cannot be rebuilt from the field name.
        /// </summary>
        public const string TxLimitedPatiencesec  = "TrkWideCAIDataTxLimitedPatienceSec_A9545";
        public const string CAIDataMaxTxAttempts  = "TrkWideCAIDataMaxTxAttempts_A8475";
        public const string CAIDataMinResponseTimerms  = "TrkWideCAIDataMinResponseTimerms_A8515";
        public const string CAIDataResponseTimerms  = "TrkWideCAIDataResponseTimerms_A8949";
        public const string TxLongRandomRangems  = "TrkWideCAIDataTxLongRandomRangeMs_A9547";
        public const string TxRespRandomRangems  = "TrkWideCAIDataTxRespRandomRangems_A9564";
        public const string TxShortRandomRangems  = "TrkWideCAIDataTxShortRandomRangems_A9566";

		public const string SMARTZoneAffiliationHoldOffsec  = "TrkWideAdvancedAffiliationHoldOffsec_A7412";
		public const string SMARTZoneFailsoftInactivitysec  = "TrkWideAdvancedFailsoftInactivitysec_A8010";
        public const string SMARTZoneFullSpectrumControlChannelScan  = "TrkWideAdvancedFullSpectrumControlChannelScan_A8161";
        public const string SMARTZoneInternalRadioHoldoffmin  = "TrkWideAdvancedInternalRadioHoldoffmin_A8309";
        public const string ISWWindowAdjustment  = "TrkWideAdvancedISWWindowAdjustment_A8358";
        public const string SMARTZoneFullSpectrumControlChannelScanTimersec  = "TrkWideAdvancedFullSpectrumControlChannelScanTimersec_A8162";
        public const string SMARTZoneHoldoffDelaysec  = "TrkWideAdvancedHoldoffDelaysec_A8201";

        public const string DesenseRSSIThreshold  = "TrkWideLabtoolDesenseRSSIThreshold_A7827";
        public const string Phase2ScramblingDisable  = "TrkWideLabtoolPhase2ScramblingDisable_A37983";
        
        public const string InformSiteTrunking  = "RC_STIS";

        /// <summary>
        /// This string adds _CB to the TRKR_MINFRONTPORCH value at the end of the class, making
        /// them two distinct keys despite the shared stem.
        /// </summary>
        public const string ExtendTxWarmUpTime = "TRKR_MINFRONTPORCH_CB";
        
        public const string TRKSZE_FSCCSIND = "TRKSZE_FSCCSIND";
        public const string TRKSZE_RSSIOSPCNT = "TRKSZE_RSSIOSPCNT";
        /// <summary>
        /// These two keys are separate strings from the InternalRadioHoldoffmin and HoldoffDelaysec
        /// keys above, and nothing in this class links the pairs.
        /// </summary>
        public const string InternalRadioHoldoffTime_min = "TRKSZE_INTRADRDHOTM";
        public const string RadioHoldoffDelay_sec = "TRKSZE_HODL";

        /// <summary>
        /// From here on each constant name equals its string, so the name itself shows the exact
        /// key.
        /// </summary>
        public const string TRKR_TRKCAIDTXLMTPTM = "TRKR_TRKCAIDTXLMTPTM";
        public const string TRKR_TRKCAIDRESPTM = "TRKR_TRKCAIDRESPTM";
        public const string TRKR_TRKCAIDMINRESPTM = "TRKR_TRKCAIDMINRESPTM";
        public const string TRKR_TRKCAIDTXLRDRG = "TRKR_TRKCAIDTXLRDRG";
        public const string TRKR_TRKCAIDTXRESPRDRG = "TRKR_TRKCAIDTXRESPRDRG";
        public const string TRKR_TRKCAIDFRMSYNSKPER = "TRKR_TRKCAIDFRMSYNSKPER";
        public const string TRKR_TRKCAIDTXSRDRG = "TRKR_TRKCAIDTXSRDRG";
        public const string TRKR_TRKCAINUMTX = "TRKR_TRKCAINUMTX";
        public const string TRKR_DESRSSITHR = "TRKR_DESRSSITHR";
        public const string TRKR_MINFRONTPORCH = "TRKR_MINFRONTPORCH";
        
        #endregion
    }
}
