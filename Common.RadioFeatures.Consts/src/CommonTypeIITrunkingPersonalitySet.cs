/*
 * Holds string keys for trunking personality settings as public constants, so code names a setting
 * by member instead of typing the literal. The keys come in two spellings: descriptive ones ending
 * in an underscore and a suffix, and upper-case short codes, several of which match their member
 * name. The file has no behaviour or state. C# copies const values into every assembly that
 * references them, so a changed value reaches other assemblies only once they are rebuilt.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    /// <summary>
    /// Every member is a const, and consts are static, so an instance holds no fields for
    /// serialization to write.
    /// </summary>
    [Serializable]
    public sealed class CommonTypeIITrunkingPersonalitySet
    {
        /// <summary>
        /// Value prefixes group the descriptive keys (TrkPerGeneral, TrkEmerProfGeneral,
        /// TrkPerAnnouncementGroup, TrkPerCallPage, TrkPerFeatures), but the members are not
        /// strictly sorted by them, and order has no effect on const values.
        /// </summary>
        public const string AdvancedRFAGC = "TrkPerGeneralAdvancedRFAGC_A7409";

        /// <summary>
        /// The member name says EmergencyTalkbackRevert while the value uses the TrkEmerProfGeneral
        /// prefix; code receives the value, so search by the string when tracing it.
        /// </summary>
        public const string EmergencyTalkbackRevertVoiceSignalType = "TrkEmerProfGeneralVoiceSignalType_A7500";

        public const string ConversationType = "TrkPerGeneralConversationType_A7781";

        public const string FailsoftType = "TrkPerGeneralFailsoftType_A8599";

        public const string TypeIIFailsoftbyPersonalitySecondaryRxFrequencyMHz = "TrkPerGeneralSecondaryRxFrequencyMHz_A8904";

        public const string TypeIIFailsoftbyPersonalityRxFrequencyMHz = "TrkPerGeneralRxFrequencyMHz_A8910";

        public const string EmergencyTalkbackRevertTalkgroupID = "TrkEmerProfGeneralTalkgroup_A8969";

        public const string EmergencyTalkbackRevertKeySelect = "TrkEmerProfGeneralKeySelect_A8970";

        public const string EmergencyTalkbackRevertSecureClearStrapping = "TrkEmerProfGeneralSecureClearStrapping_A9092";

        public const string SystemInfoSystem = "TrkPerGeneralSystem_A9237";

        public const string TimeOutTimersec = "TrkPerGeneralTimeOutTimersec_A9379";

        public const string TypeIIFailsoftbyPersonalityTxFrequencyMHz = "TrkPerGeneralTxFrequencyMHz_A9413";

        public const string TrunkingPersonalityName = "TrkPerGeneralTrunkingPersonalityName_A12659";

        public const string TypeIIFailsoftbyPersonalitySecondaryTxFrequencyMHz = "TrkPerGeneralSecondaryTxFrequencyMHz_A12902";

        public const string TypeIIFailsoftbyPersonalitySecondaryFailsoft = "TrkPerGeneralSecondaryFailsoft_A19991";

        /// <summary>
        /// The value reads LabtoolTrunkingEmergencyProfileCompositeItemID, which differs from the
        /// member name, so match on the string, not the name.
        /// </summary>
        public const string TrunkingEmergencyProfileSelection = "TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980";

        /// <summary>
        /// The value text names DisableTransmitMode, so do not infer the setting's polarity from
        /// the member name TransmitMode.
        /// </summary>
        public const string TransmitMode = "TrkPerGeneralDisableTransmitMode_A41742";

        public const string DVRSProfileSelection = "TrkPerFeaturesDVRSProf_A41796";

        public const string EmergencyRevertType = "TrkPerGeneralEmergencyRevertType_A41914";

        public const string EmergencySystemRevertRevertZone = "TrkPerGeneralRevertZone_A41916";

        public const string EmergencySystemRevertRevertChannel = "TrkPerGeneralRevertChannel_A41917";

        /// <summary>
        /// The announcement group keys start here, each with the TrkPerAnnouncementGroup prefix.
        /// </summary>
        public const string AGKeySelect = "TrkPerAnnouncementGroupAGKeySelect_A7414";

        public const string AnnouncementGroup = "TrkPerAnnouncementGroupAnnouncementGroup_A7444";

        public const string AGVoiceSignalType = "TrkPerAnnouncementGroupAGVoiceSignalType_A7478";

        public const string TalkgroupFailsoftAnnouncementGroupFailsoft = "TrkPerAnnouncementGroupAnnouncementGroupFailsoft_A8597";

        public const string AGSecureClearStrapping = "TrkPerAnnouncementGroupAGSecureClearStrapping_A9089";

        public const string TalkgroupFailsoftAGFailsoftRxFrequencyMHz = "TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582";

        public const string TalkgroupFailsoftAGFailsoftTxFrequencyMHz = "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583";

        public const string TalkgroupFailsoftAGSecondaryFSTxFrequencyMHz = "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903";

        public const string TalkgroupFailsoftAGSecondaryFailsoft = "TrkPerAnnouncementGroupAGSecondaryFailsoft_A19990";

        /// <summary>
        /// This secondary Rx key comes after the secondary failsoft key even though its suffix is
        /// lower; position in the class means nothing.
        /// </summary>
        public const string TalkgroupFailsoftAGSecondaryFSRxFrequencyMHz = "TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895";

        public const string CallAlertPageOperation = "TrkPerCallPageCallAlertPageOperation_A7597";

        public const string PrivateCallOperation = "TrkPerCallPagePrivateCallOperation_A8759";

        public const string PrivateCallType = "TrkPerCallPagePrivateCallType_A8760";

        public const string InCallUserAlertEnable = "TrkPerCallPageInCallUserAlertEnable_A9434";

        public const string AutomaticCallAlert = "TrkPerCallPageAutomaticCallAlert_A9754";

        public const string TrunkingCallHotList = "TrkPerCallPageHotListItemID_A19982";

        /// <summary>
        /// The TrkPerFeatures keys mix scan, status message, phone and tone settings under one
        /// prefix.
        /// </summary>
        public const string ScanAutomaticScan = "TrkPerFeaturesAutomaticScan_A7528";

        public const string HotKeypadDTMF = "TrkPerFeaturesHotKeypadDTMF_A8209";

        public const string StatusMessageMessageEnable = "TrkPerFeaturesMessageEnable_A8499";

        public const string PhoneOperation = "TrkPerFeaturesPhoneOperation_A8701";

        public const string SecureProperCodeDetect = "TrkPerFeaturesSecureProperCodeDetect_A8763";

        public const string ScanScanListSelection = "TrkPerFeaturesScanListSelection_A9053";

        public const string StatusMessageStatusEnable = "TrkPerFeaturesStatusEnable_A9188";

        public const string RadioErgoTalkPermitTone = "TrkPerFeaturesTalkPermitTone_A9271";

        /// <summary>
        /// Unlike its neighbours, this value has no General or Features segment after TrkPer.
        /// </summary>
        public const string IgnoreRxClearVoice = "TrkPerIgnoreRxClearVoice_A41610";

        public const string IgnoreSiteResourcePreference = "TrkPerPreferredSitesIgnoreSiteResourcePreference_A8239";

        public const string SystemKey = "TrkPerLabtoolSystemKey_A9242";

        /// <summary>
        /// The upper-case code keys begin here. IndividualID's value starts with SHADOW_, and the
        /// system set's IndividualID_Hex is TRKS_HMINDID, so the two are separate keys.
        /// </summary>
        public const string IndividualID = "SHADOW_HMINDID";

        public const string ScanList = "TRKP_SLITEM";

        public const string MessageUpdate = "TRKP_TRKMSGEN";

        /// <summary>
        /// The TRKEP_ codes from here to HotMicDuration_sec form their own prefix group, apart from
        /// the descriptive TrkEmerProf keys above.
        /// </summary>
        public const string AlarmMode = "TRKEP_EMERTY";

        public const string AlarmRetryCounter = "TRKEP_EMERRTCNT";

        public const string TacticalEmergency = "TRKEP_TACEMER";

        public const string ConsoleAckRequired = "TRKEP_EMERCONACKREQ";

        public const string RevertPTTID = "TRKEP_DEFPTTID";

        public const string HotMic = "TRKEP_EMERHOTMICEN";

        public const string HotMicDuration_sec = "TRKEP_HMTMTXPER";

        /// <summary>
        /// These TRKPAGTGFLELH_ codes cover primary and secondary failsoft frequencies that also
        /// have descriptive keys above; the strings differ, so they are distinct keys.
        /// </summary>
        public const string SecondaryFailsoft = "TRKPAGTGFLELH_FSPERSFPEN";

        public const string RXPrimaryFrequency_MHz = "TRKPAGTGFLELH_FSPERPRIRXFREQ";

        public const string TXPrimaryFrequency_MHz = "TRKPAGTGFLELH_FSPERPRITXFREQ";

        public const string RXSecondaryFrequency_MHz = "TRKPAGTGFLELH_FSPERSECRXFREQ";

        public const string TXSecondaryFrequency_MHz = "TRKPAGTGFLELH_FSPERSECTXFREQ";

        /// <summary>
        /// From here, several members use the code itself as their name because they have no
        /// descriptive alias.
        /// </summary>
        public const string TRKP_TRKPERTY = "TRKP_TRKPERTY";

        public const string TRKP_PROCDDET = "TRKP_PROCDDET";

        public const string TRKP_INCUAEN = "TRKP_INCUAEN";

        public const string TRKP_ATCAEN = "TRKP_ATCAEN";

        public const string TRKP_DEFTGSTRTY = "TRKP_DEFTGSTRTY";

        public const string TRKP_DEFTGASTROANSTR = "TRKP_DEFTGASTROANSTR";

        public const string TRKP_DEFTGTRKKNUM = "TRKP_DEFTGTRKKNUM";

        public const string TRKP_AFCEN = "TRKP_AFCEN";

        public const string TRKP_TGLSTENINDEX = "TRKP_TGLSTENINDEX";

        public const string TRKEP_EMERSLNTAUEN = "TRKEP_EMERSLNTAUEN";

        public const string TRKEP_SLAUDTXPER = "TRKEP_SLAUDTXPER";

        public const string TRKPAGTGFLELH_AGSCSTR = "TRKPAGTGFLELH_AGSCSTR";

        public const string TRKPAGTGFLELH_AGASTROANSTR = "TRKPAGTGFLELH_AGASTROANSTR";

        public const string TRKPAGTGFLELH_AGKNUM = "TRKPAGTGFLELH_AGKNUM";

        public const string TRKPAGTGFLELH_AGSYSID = "TRKPAGTGFLELH_AGSYSID";

        public const string TRKPAGTGFLELH_AGWACNID = "TRKPAGTGFLELH_AGWACNID";


        /// <summary>
        /// Site's value uses the TRKPPS_ prefix, not TRKP_.
        /// </summary>
        public const string Site = "TRKPPS_TRKPERPREFSITEALIAS";

        /// <summary>
        /// CommonTypeIITrunkingTalkgroupSet also declares a Talkgroup with a different value, so
        /// qualify the member with its class to get the right one.
        /// </summary>
        public const string Talkgroup = "TRKP_TGLSTEN";

        /// <summary>
        /// The item type and item ID keys come as a pair with a shared HCLITEM stem.
        /// </summary>
        public const string TRKP_HCLITEMTYPE = "TRKP_HCLITEMTYPE";

        public const string TRKP_HCLITEMID = "TRKP_HCLITEMID";

        /// <summary>
        /// This suffix has no letter before its digits, unlike most descriptive keys here; any
        /// difference in spelling gives a different key, so copy values exactly.
        /// </summary>
        public const string EndTxonVoiceAbsence = "TrkPerEndTxOnVoiceAbsence_42461";
        
        /// <summary>
        /// The value uses singular Feature, while the neighbouring keys use Features.
        /// </summary>
        public const string DTMFMicEnable = "TrkPerFeatureDTMFMicEn_A42482";
    }
}
