/*
 * Collects the names that shared trunking code looks up in the metadata: field names in
 * CommonModelConsts, record set names in CommonModelNames, and in CommonErrors the error codes of
 * shared constraints taken from CPSErrorCodes. The classes hold only constants, so there is no
 * state and no call order to keep. Because these are const, each value is compiled into the code
 * that uses it, so a changed value reaches another assembly only when that assembly is rebuilt.
 */
using Pritatro.Common.CustomException;

namespace Common.RadioFeatures.Utility
{
    /// <summary>
    /// Names of the shared trunking fields, as the metadata names them.
    /// </summary>
    public static class CommonModelConsts
    {
        /// <summary>
        /// Each value in this class is its own identifier spelled out, case included. The string,
        /// not the C# name, is what is passed on as the field name, so renaming one without the
        /// other breaks the match.
        /// </summary>
        public const string TRKEP_DEFPTTID = "TRKEP_DEFPTTID";
        public const string TRKEP_EMERCONACKREQ = "TRKEP_EMERCONACKREQ";
        public const string TRKEP_EMERHOTMICEN = "TRKEP_EMERHOTMICEN";
        public const string TRKEP_EMERRTCNT = "TRKEP_EMERRTCNT";
        public const string TRKEP_EMERTY = "TRKEP_EMERTY";
        public const string TRKEP_HMTMTXPER = "TRKEP_HMTMTXPER";
        public const string TRKEP_TACEMER = "TRKEP_TACEMER";
        /// <summary>
        /// These five names, like the TRKEP group above, are written in all capitals. The
        /// mixed-case names that follow are not.
        /// </summary>
        public const string TRKPAGTGFLELH_FSPERPRIRXFREQ = "TRKPAGTGFLELH_FSPERPRIRXFREQ";
        public const string TRKPAGTGFLELH_FSPERPRITXFREQ = "TRKPAGTGFLELH_FSPERPRITXFREQ";
        public const string TRKPAGTGFLELH_FSPERSECRXFREQ = "TRKPAGTGFLELH_FSPERSECRXFREQ";
        public const string TRKPAGTGFLELH_FSPERSECTXFREQ = "TRKPAGTGFLELH_FSPERSECTXFREQ";
        public const string TRKPAGTGFLELH_FSPERSFPEN = "TRKPAGTGFLELH_FSPERSFPEN";
        /// <summary>
        /// In the mixed-case names, the trailing _A part and its number belong to the name itself
        /// and must be kept exactly as written.
        /// </summary>
        public const string TrkEmerProfGeneralKeySelect_A8970 = "TrkEmerProfGeneralKeySelect_A8970";
        public const string TrkEmerProfGeneralSecureClearStrapping_A9092 = "TrkEmerProfGeneralSecureClearStrapping_A9092";
        public const string TrkEmerProfGeneralTalkgroup_A8969 = "TrkEmerProfGeneralTalkgroup_A8969";
        public const string TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582 = "TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582";
        public const string TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583 = "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583";
        public const string TrkPerAnnouncementGroupAGSecureClearStrapping_A9089 = "TrkPerAnnouncementGroupAGSecureClearStrapping_A9089";
        public const string TrkPerAnnouncementGroupAGVoiceSignalType_A7478 = "TrkPerAnnouncementGroupAGVoiceSignalType_A7478";
        public const string TrkPerAnnouncementGroupAnnouncementGroupFailsoft_A8597 = "TrkPerAnnouncementGroupAnnouncementGroupFailsoft_A8597";
        public const string TrkPerAnnouncementGroupAnnouncementGroup_A7444 = "TrkPerAnnouncementGroupAnnouncementGroup_A7444";
        public const string TrkPerCallPageAutomaticCallAlert_A9754 = "TrkPerCallPageAutomaticCallAlert_A9754";
        public const string TrkPerCallPageCallAlertPageOperation_A7597 = "TrkPerCallPageCallAlertPageOperation_A7597";
        public const string TrkPerCallPageHotListItemID_A19982 = "TrkPerCallPageHotListItemID_A19982";
        public const string TrkPerCallPageInCallUserAlertEnable_A9434 = "TrkPerCallPageInCallUserAlertEnable_A9434";
        public const string TrkPerCallPagePrivateCallOperation_A8759 = "TrkPerCallPagePrivateCallOperation_A8759";
        public const string TrkPerCallPagePrivateCallType_A8760 = "TrkPerCallPagePrivateCallType_A8760";
        public const string TrkPerFeaturesAutomaticScan_A7528 = "TrkPerFeaturesAutomaticScan_A7528";
        public const string TrkPerFeaturesScanListSelection_A9053 = "TrkPerFeaturesScanListSelection_A9053";
        public const string TrkPerGeneralEmergencyRevertType_A41914 = "TrkPerGeneralEmergencyRevertType_A41914";
        public const string TrkPerGeneralFailsoftType_A8599 = "TrkPerGeneralFailsoftType_A8599";
        public const string TrkPerGeneralRevertChannel_A41917 = "TrkPerGeneralRevertChannel_A41917";
        public const string TrkPerGeneralRevertZone_A41916 = "TrkPerGeneralRevertZone_A41916";
        public const string TrkPerGeneralRxFrequencyMHz_A8910 = "TrkPerGeneralRxFrequencyMHz_A8910";
        public const string TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980 = "TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980";
        public const string TrkSysMessageAliasMessageAliasEnable_A8505 = "TrkSysMessageAliasMessageAliasEnable_A8505";
        public const string TrkSysOneTouchFeature_A8614 = "TrkSysOneTouchFeature_A8614";
        public const string TrkSysOneTouchIndex_A8618 = "TrkSysOneTouchIndex_A8618";
        public const string TrkSysStatusAliasStatusAliasEnable_A9195 = "TrkSysStatusAliasStatusAliasEnable_A9195";
    }

    /// <summary>
    /// Names of the shared record sets, as the metadata names them.
    /// </summary>
    public static class CommonModelNames
    {
        /// <summary>
        /// As in CommonModelConsts, each record set name is its own identifier spelled out. The two
        /// names differ only in their last word.
        /// </summary>
        public const string PhoneHotItem = "PhoneHotItem";
        public const string PhoneHotList = "PhoneHotList";
    }

    /// <summary>
    /// The error ids of the shared constraints: each is the CPSErrorCodes code of the same name.
    /// </summary>
    public static class CommonErrors
    {
        /// <summary>
        /// An enum const is bound at compile time, so each alias holds the CPSErrorCodes value as
        /// it was when this assembly was built. These names and the CPSErrorCodes members of the
        /// same name can be used interchangeably.
        /// </summary>
        public const CPSErrorCodes SetFsTxFreqToBeTrkOneTouchIndexValid_Error = CPSErrorCodes.SetFsTxFreqToBeTrkOneTouchIndexValid_Error;
        public const CPSErrorCodes SetFsTxFreqToOneTouchIndex_Error = CPSErrorCodes.SetFsTxFreqToOneTouchIndex_Error;
        public const CPSErrorCodes TrkOTB_CallAlertOrPriavcyCalldError = CPSErrorCodes.TrkOTB_CallAlertOrPriavcyCalldError;
    }
}
