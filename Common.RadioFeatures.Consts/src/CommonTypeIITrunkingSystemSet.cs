/*
 * Holds string keys for trunking system settings as public constants: descriptive keys with an
 * underscore suffix first, then upper-case TRKS_ codes and a few other prefixes. It has no state
 * or logic. Some member names match names in the personality set while the values differ, so the
 * declaring class decides which key you get. C# compiles const values into the code that
 * references them, so a changed value takes effect elsewhere only after that code is recompiled.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    /// <summary>
    /// The class has only consts, which are static, so serializing an instance carries no data.
    /// </summary>
    [Serializable]
    public sealed class CommonTypeIITrunkingSystemSet
    {
        /// <summary>
        /// The descriptive values are grouped by prefix: TrkSysGeneral, TrkSysFeatures,
        /// TrkSysMessageAlias and similar alias prefixes, and TrkSysSecureMultikey. Member order
        /// does not follow the suffixes.
        /// </summary>
        public const string NonAdjacentSiteSearch = "TrkSysGeneralNonAdjacentSiteSearch_A8568";

        /// <summary>
        /// The value says KeyofTrunkingSystem, not a name, so go by the string when matching it.
        /// </summary>
        public const string TrunkingSystemName = "TrkSysGeneralKeyofTrunkingSystem_A12658";

        /// <summary>
        /// This suffix has no letter before its digits, unlike the A-prefixed suffixes around it;
        /// keep the exact spelling.
        /// </summary>
        public const string FixedNetworkEquipment = "TrkSysFixedNetworkEquipment_42165";

        public const string InCallUserAlertICUAAutoResetTimesec = "TrkSysFeaturesICUAAutoResetTimesec_A7515";

        /// <summary>
        /// The member name says Select, but the value names a DTMFTimingTable.
        /// </summary>
        public const string DTMFTimingSelect = "TrkSysFeaturesDTMFTimingTable_A7900";

        public const string RadioErgoEmergencyAlarmRxIndicator = "TrkSysFeaturesEmergencyAlarmRxIndicator_A7932";

        public const string DynamicRegroupingDynamicRegroupingEnable = "TrkSysFeaturesDynamicRegroupingEnable_A7969";

        public const string InCallUserAlertICUAReset = "TrkSysFeaturesICUAReset_A8249";

        public const string RadioInhibit = "TrkSysFeaturesRadioInhibit_A8833";

        public const string RadioErgoSecureLED = "TrkSysFeaturesSecureLED_A9071";

        public const string RemoteMonitorRadioTraceTxBaseTimesec = "TrkSysFeaturesTxBaseTimeSec_A9512";

        /// <summary>
        /// The value carries the TrkPerFeatures prefix used by the personality set, even though the
        /// constant is declared in the system set.
        /// </summary>
        public const string OTARadioAliasType = "TrkPerFeaturesOTARadioAliasType_42854";

        public const string TxPowerLevel = "TrkSysFeaturesTxPowerLevel_A9557";

        /// <summary>
        /// DynamicRegroupingZone and DynamicRegroupingChannel are a pair, and the TRKS_DYNTGZONE
        /// and TRKS_DYNTGCHAN codes further down are separate strings.
        /// </summary>
        public const string DynamicRegroupingZone = "TrkSysFeaturesZone_A9717";

        public const string DynamicRegroupingChannel = "TrkSysFeaturesChannel_A7647";

        public const string HearClear = "TrkSysFeaturesHearClear_A36422";

        public const string RemoteMonitorRadioTraceEnable = "TrkSysFeaturesEnable_A7968";

        public const string MessageAliasEnable = "TrkSysMessageAliasMessageAliasEnable_A8505";

        public const string StatusAliasEnable = "TrkSysStatusAliasStatusAliasEnable_A9195";

        public const string SiteAliasEnable = "TrkSysSiteAliasSiteAliasEnable_A9148";

        /// <summary>
        /// The secure multikey keys mostly pair a KeySelect with a SecureClearStrapping value for
        /// the same call type. The strapping values use suffixes without a letter, so the two
        /// halves of a pair are not spelled alike.
        /// </summary>
        public const string DESXLTxRxDefault = "TrkSysSecureMultikeyDESXLTxRxDefault_A7833";

        public const string DynamicSecureClearStrapping = "TrkSysSecureMultikeyDynamicSecureClearStrapping_43489";

        public const string DynamicAGKeySelect = "TrkSysSecureMultikeyDynamicAGKeySelect_A7914";

        public const string DynamicTalkgroupKeySelect = "TrkSysSecureMultikeyDynamicTalkgroupKeySelect_A7918";

        public const string FailsoftSecureClearStrapping = "TrkSysSecureMultikeyFailsoftSecureClearStrapping_43479";

        public const string FailsoftKeySelect = "TrkSysSecureMultikeyFailsoftKeySelect_A8012";

        public const string InterconnectKeySelect = "TrkSysSecureMultikeyInterconnectKeySelect_A8298";

        public const string InterconnectSecureClearStrapping = "TrkSysSecureMultikeyInterconnectSecureClearStrapping_43478";

        public const string PatchKeySelect = "TrkSysSecureMultikeyPatchKeySelect_A8694";

        public const string PrivateCallSecureClearStrapping = "TrkSysSecureMultikeyPrivateCallSecureClearStrapping_43477";

        public const string PrivateCallKeySelect = "TrkSysSecureMultikeyPrivateCallKeySelect_A8757";

        public const string SystemWideKeySelect = "TrkSysSecureMultikeySystemWideKeySelect_A9253";

        /// <summary>
        /// The upper-case TRKS_ code keys begin here. Several have descriptive counterparts above
        /// with different strings, so each is its own key.
        /// </summary>
        public const string RepeaterOffset_MHz = "TRKS_RPTOFFSET";

        public const string PrivacyPlusSupport = "TRKS_PPSPT";

        public const string AffiliationType = "TRKS_AFFTYPE";

        public const string IndividualID_Hex = "TRKS_HMINDID";

        public const string AudioEnhancement = "TRKS_HCS";

        public const string PhoneSystem = "TRKS_PHONESYS";

        /// <summary>
        /// This value is AnnouncementTalkgroup's value plus _Zone; TRKS_DYNTGPER_Zone follows the
        /// same rule with DynamicTalkgroup. Changing a base code without its _Zone partner breaks
        /// that pattern.
        /// </summary>
        public const string TRKS_ATGTGPER_Zone = "TRKS_ATGTGPER_Zone";

        public const string AnnouncementTalkgroup = "TRKS_ATGTGPER";

        public const string TRKS_DYNTGPER_Zone = "TRKS_DYNTGPER_Zone";

        public const string DynamicTalkgroup = "TRKS_DYNTGPER";

        public const string TRKS_TRKSYSTY = "TRKS_TRKSYSTY";

        public const string TRKS_DYNTGZONE = "TRKS_DYNTGZONE";

        public const string TRKS_DYNTGCHAN = "TRKS_DYNTGCHAN";

        public const string TRKS_HMRASWACNID = "TRKS_HMRASWACNID";

        public const string TRKS_HMRFSSID = "TRKS_HMRFSSID";

        public const string TRKS_HMSITEID = "TRKS_HMSITEID";

        public const string TRKS_CB821MHZ = "TRKS_CB821MHZ";

        public const string TRKS_OTAPEN = "TRKS_OTAPEN";

        public const string TRKS_OTARTX = "TRKS_OTARTX";

        public const string TRKS_ASTROOTAR = "TRKS_ASTROOTAR";

        public const string LegacyTransitSystem = "TRKS_LGTXSYSEN";

        public const string TRKS_LOCDTCPSYSEN = "TRKS_LOCDTCPSYSEN";

        public const string TRKS_HC = "TRKS_HC";

        public const string TRKS_TXTMSGSVC = "TRKS_TXTMSGSVC";

        public const string DynamicRegrouping = "TRKS_DYNRG";

        public const string TRKS_TRKSTAIND = "TRKS_TRKSTAIND";

        public const string TRKS_TRKSTATUSAIND = "TRKS_TRKSTATUSAIND";

        public const string TRKS_TRKMSGAIND = "TRKS_TRKMSGAIND";

        /// <summary>
        /// TRKS_DESXLTXRXDEF and DESXLTxRxDefault are different strings, so they are two separate
        /// keys.
        /// </summary>
        public const string TRKS_DESXLTXRXDEF = "TRKS_DESXLTXRXDEF";

        public const string TRKS_SECINDLED = "TRKS_SECINDLED";

        public const string TRKS_INCALRSTTY = "TRKS_INCALRSTTY";

        /// <summary>
        /// These KEYNUM codes are separate from the descriptive KeySelect keys above; there is
        /// nothing here that links the two.
        /// </summary>
        public const string TRKS_PCKEYNUM = "TRKS_PCKEYNUM";

        public const string TRKS_INTCALLKEYNUM = "TRKS_INTCALLKEYNUM";

        public const string TRKS_DYNAGKEYNUM = "TRKS_DYNAGKEYNUM";

        public const string TRKS_DYNTGKEYNUM = "TRKS_DYNTGKEYNUM";

        public const string TRKS_SYSWDCKEYNUM = "TRKS_SYSWDCKEYNUM";

        public const string TRKS_FSKEYNUM = "TRKS_FSKEYNUM";

        public const string TRKS_PTCHCKEYNUM = "TRKS_PTCHCKEYNUM";

        public const string TRKS_INCATRSTTM = "TRKS_INCATRSTTM";

        public const string TRKS_PHDTMFOPT = "TRKS_PHDTMFOPT";

        /// <summary>
        /// RemoteMonitor and RemoteMonitorDuration_sec are TRKS_ codes, distinct from the
        /// descriptive RemoteMonitorRadioTrace keys above.
        /// </summary>
        public const string RemoteMonitor = "TRKS_RMEN";

        public const string TRKS_MAXSLOTSZ = "TRKS_MAXSLOTSZ";

        public const string RemoteMonitorDuration_sec = "TRKS_RMBASETM";

        public const string TRKS_MOTOPROFT = "TRKS_MOTOPROFT";

        public const string TRKS_HIDEVTX = "TRKS_HIDEVTX";

        public const string TRKS_ASTROTRKDIGMODTY = "TRKS_ASTROTRKDIGMODTY";

        public const string TRKS_ASTROATPORADP = "TRKS_ASTROATPORADP";

        public const string TRKS_ASTROPRELEN = "TRKS_ASTROPRELEN";

        public const string TRKS_RFSSDEBTM = "TRKS_RFSSDEBTM";

        public const string TRKS_ISPSEQLEN = "TRKS_ISPSEQLEN";

        public const string TRKS_FCUNMTM = "TRKS_FCUNMTM";

        public const string TRKS_QFPT = "TRKS_QFPT";

        public const string TRKS_FSNBTHR = "TRKS_FSNBTHR";

        public const string TRKS_PTTWTM = "TRKS_PTTWTM";

        public const string TRKS_BSUPDTM = "TRKS_BSUPDTM";

        public const string TRKS_RSPPDTM = "TRKS_RSPPDTM";

        public const string RCMAddress = "TRKS_DEFRCMADDR";

        public const string TRKS_BDSEL = "TRKS_BDSEL";

        public const string TRKS_EF2TDMATXOOR = "TRKS_EF2TDMATXOOR";

        public const string TRKS_F2VOICAP = "TRKS_F2VOICAP";

        public const string TRKS_VALNACASYSID = "TRKS_VALNACASYSID";

        public const string TRKS_F2TDMAFSNBTHR = "TRKS_F2TDMAFSNBTHR";

        /// <summary>
        /// This key has its own TRKSSTSALELH_ prefix instead of TRKS_.
        /// </summary>
        public const string TRKSSTSALELH_LASTACKSTS = "TRKSSTSALELH_LASTACKSTS";

        /// <summary>
        /// The _RadioSpecific ending is in the member names only; the values carry no such marker.
        /// </summary>
        public const string UnitID_RadioSpecific = "TrkSysGeneralUnitID_A12651";

        public const string ShuffledBandPlan_RadioSpecific = "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128";

        /// <summary>
        /// The keys from here come in ITEMTYPE and ITEMID pairs that share a stem, one pair per
        /// stem.
        /// </summary>
        public const string TRKS_DTPROITEMTYPE = "TRKS_DTPROITEMTYPE";

        public const string TRKS_DTPROITEMID = "TRKS_DTPROITEMID";

        public const string TRKS_OTLITEMTYPE = "TRKS_OTLITEMTYPE";

        public const string TRKS_OTLITEMID = "TRKS_OTLITEMID";

        public const string TRKS_TSACILITEMTYPE = "TRKS_TSACILITEMTYPE";

        public const string TRKS_TSACILITEMID = "TRKS_TSACILITEMID";

        public const string TRKS_TSIIOCALITEMTYPE = "TRKS_TSIIOCALITEMTYPE";

        public const string TRKS_TSIIOCALITEMID = "TRKS_TSIIOCALITEMID";

        public const string TRKS_SKMFPROLITEMTYPE = "TRKS_SKMFPROLITEMTYPE";

        public const string TRKS_SKMFPROLITEMID = "TRKS_SKMFPROLITEMID";

        /// <summary>
        /// This key uses the TRKSATLELL_ prefix, unlike the TRKS_ codes before it.
        /// </summary>
        public const string TRKSATLELL_TSN = "TRKSATLELL_TSN";
    }
}
