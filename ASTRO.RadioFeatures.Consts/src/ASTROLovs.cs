/*
 * Declares one sealed holder class per choice list. Each class exposes its entries as public
 * static KeyValuePair<string, int?> fields, and each entry's key string repeats its field name.
 * Some entries carry an integer code (0, 1 or 4) and the rest carry null. No method, shared state
 * or call order ties the classes together: each field is read on its own. KeyValuePair is a
 * struct, so each read of a field yields a copy of the pair.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace ASTRO.RadioFeatures.Consts
{
    // The ASTRO line's choice lists, with the entries that the shared trunking constraints compare field values with
    // (by key). An entry's code is the one its Common twin in Common.RadioFeatures.Consts has; where a list has no
    // twin there, the code is not known here and stays null.
    [Serializable]
    public sealed class CnvPerConventionalChannelOptionsASTROTalkgroupID_A9281_Lov
    {
        /// <summary>
        /// Both entries have null codes, so only their keys tell them apart. The same two keys also
        /// appear in ZnChanCfgChannelsTalkgroup_A9276_Lov, so a value matched by key alone fits the
        /// entry of either list.
        /// </summary>
        public static KeyValuePair<string, int?> ID_ATG = new KeyValuePair<string, int?>("ID_ATG", null);
        public static KeyValuePair<string, int?> ID_DYN = new KeyValuePair<string, int?>("ID_DYN", null);
    }

    /// <summary>
    /// Every holder class has static fields only, and serialization stores instance fields, so a
    /// serialized instance of any of these classes carries no entry data.
    /// </summary>
    [Serializable]
    public sealed class CnvPerRxOptionsRxVoiceSignalType_A9044_Lov
    {
        public static KeyValuePair<string, int?> ID_NONASTRO = new KeyValuePair<string, int?>("ID_NONASTRO", null);
    }

    [Serializable]
    public sealed class CnvPerSignalingSignalingType_A9129_Lov
    {
        public static KeyValuePair<string, int?> ID_MDC = new KeyValuePair<string, int?>("ID_MDC", null);
    }

    [Serializable]
    public sealed class CnvPerTxOptionsTxVoiceSignalType_A9574_Lov
    {
        /// <summary>
        /// A class with one field names a single key, so a field value with any other key matches
        /// no entry of that class.
        /// </summary>
        public static KeyValuePair<string, int?> ID_ASTRO = new KeyValuePair<string, int?>("ID_ASTRO", null);
    }

    [Serializable]
    public sealed class CnvSysGeneralEmergencyProfileSelection_A19421_Lov
    {
        public static KeyValuePair<string, int?> ID_EMERGENCYTXDISABLED = new KeyValuePair<string, int?>("ID_EMERGENCYTXDISABLED", null);
    }

    [Serializable]
    public sealed class DVRSProfGeneralDVRSRemoteActivation_A41800_Lov
    {
        public static KeyValuePair<string, int?> ID_VIACALLALERT = new KeyValuePair<string, int?>("ID_VIACALLALERT", null);
    }

    [Serializable]
    public sealed class RadErgoWideDispMenu_A21430_Lov
    {
        /// <summary>
        /// The key ID_DISABLED is defined in four classes: this one, SecWideGeneralSecureOperation,
        /// TrkSysFeaturesHearClear and ZoneChannelAssignmentRSIMode. The key alone does not say
        /// which list it came from; the declaring class does.
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", null);
    }

    [Serializable]
    public sealed class RadInfoLabtoolPrimaryBands_A23987_Lov
    {
        /// <summary>
        /// The eight primary band keys all have null codes. None of them is repeated in the
        /// secondary list below, whose keys differ in their digits, for example ID_GA00307VHFHP
        /// here and ID_GA00309VHFHP there.
        /// </summary>
        public static KeyValuePair<string, int?> ID_GA00307VHFHP = new KeyValuePair<string, int?>("ID_GA00307VHFHP", null);
        public static KeyValuePair<string, int?> ID_GA00342UHFR1HP = new KeyValuePair<string, int?>("ID_GA00342UHFR1HP", null);
        public static KeyValuePair<string, int?> ID_QA005697800MHZ = new KeyValuePair<string, int?>("ID_QA005697800MHZ", null);
        public static KeyValuePair<string, int?> ID_QA00570VHF = new KeyValuePair<string, int?>("ID_QA00570VHF", null);
        public static KeyValuePair<string, int?> ID_QA00571UHFRANGE1 = new KeyValuePair<string, int?>("ID_QA00571UHFRANGE1", null);
        public static KeyValuePair<string, int?> ID_QA00572UHFRANGE2 = new KeyValuePair<string, int?>("ID_QA00572UHFRANGE2", null);
        public static KeyValuePair<string, int?> ID_QA03056900MHZ = new KeyValuePair<string, int?>("ID_QA03056900MHZ", null);
        public static KeyValuePair<string, int?> ID_QA048328900MHZ = new KeyValuePair<string, int?>("ID_QA048328900MHZ", null);
    }

    [Serializable]
    public sealed class RadInfoLabtoolQA00569_7800MHZ_A42596_Lov
    {
        /// <summary>
        /// This key is a separate string from ID_QA005697800MHZ in the primary band list, and
        /// neither matches the other.
        /// </summary>
        public static KeyValuePair<string, int?> ID_7800MHZ = new KeyValuePair<string, int?>("ID_7800MHZ", null);
    }

    [Serializable]
    public sealed class RadInfoLabtoolSecondaryBands_A23988_Lov
    {
        public static KeyValuePair<string, int?> ID_GA00309VHFHP = new KeyValuePair<string, int?>("ID_GA00309VHFHP", null);
        public static KeyValuePair<string, int?> ID_GA00344UHFR1HP = new KeyValuePair<string, int?>("ID_GA00344UHFR1HP", null);
        public static KeyValuePair<string, int?> ID_QA005737800MHZ = new KeyValuePair<string, int?>("ID_QA005737800MHZ", null);
        public static KeyValuePair<string, int?> ID_QA00574VHF = new KeyValuePair<string, int?>("ID_QA00574VHF", null);
        public static KeyValuePair<string, int?> ID_QA00575UHFRANGE1 = new KeyValuePair<string, int?>("ID_QA00575UHFRANGE1", null);
        public static KeyValuePair<string, int?> ID_QA00576UHFRANGE2 = new KeyValuePair<string, int?>("ID_QA00576UHFRANGE2", null);
    }

    [Serializable]
    public sealed class RadWideLabtoolRxBandSplitName_A24797_Lov
    {
        /// <summary>
        /// ID_P_700M and ID_P_700M_1 are distinct keys, because the suffix makes a different
        /// string. A field holding one does not equal the other.
        /// </summary>
        public static KeyValuePair<string, int?> ID_P_700M = new KeyValuePair<string, int?>("ID_P_700M", null);
        public static KeyValuePair<string, int?> ID_P_700M_1 = new KeyValuePair<string, int?>("ID_P_700M_1", null);
        public static KeyValuePair<string, int?> ID_P_800M = new KeyValuePair<string, int?>("ID_P_800M", null);
        public static KeyValuePair<string, int?> ID_P_900M = new KeyValuePair<string, int?>("ID_P_900M", null);
    }

    [Serializable]
    public sealed class RadWideLabtoolTxBandSplitName_A24799_Lov
    {
        /// <summary>
        /// Although the stems match, ID_P_700M_2 and ID_P_800M_1 are not equal to any key of the Rx
        /// list above, because the suffixes differ.
        /// </summary>
        public static KeyValuePair<string, int?> ID_P_700M_2 = new KeyValuePair<string, int?>("ID_P_700M_2", null);
        public static KeyValuePair<string, int?> ID_P_800M_1 = new KeyValuePair<string, int?>("ID_P_800M_1", null);
        public static KeyValuePair<string, int?> ID_UHF1 = new KeyValuePair<string, int?>("ID_UHF1", null);
        public static KeyValuePair<string, int?> ID_UHF2 = new KeyValuePair<string, int?>("ID_UHF2", null);
        public static KeyValuePair<string, int?> ID_VHF = new KeyValuePair<string, int?>("ID_VHF", null);
    }

    [Serializable]
    public sealed class ScanLstGeneralDesignatedVoiceTxMemberType_A21524_Lov
    {
        public static KeyValuePair<string, int?> ID_SELECTEDCHANNEL = new KeyValuePair<string, int?>("ID_SELECTEDCHANNEL", null);
    }

    [Serializable]
    public sealed class ScanLstGeneralScanType_A9058_Lov
    {
        /// <summary>
        /// All three scan types have null codes, so a match against this list depends on the key
        /// string only.
        /// </summary>
        public static KeyValuePair<string, int?> ID_INTELLIGENTPRIORITY = new KeyValuePair<string, int?>("ID_INTELLIGENTPRIORITY", null);
        public static KeyValuePair<string, int?> ID_MULTISYSTEMTALKGROUP = new KeyValuePair<string, int?>("ID_MULTISYSTEMTALKGROUP", null);
        public static KeyValuePair<string, int?> ID_PRIORITYMON = new KeyValuePair<string, int?>("ID_PRIORITYMON", null);
    }

    [Serializable]
    public sealed class SecWideGeneralSecureOperation_A9067_Lov
    {
        /// <summary>
        /// ID_DISABLED and ID_HARDWARE in this list both have null codes.
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", null);
        public static KeyValuePair<string, int?> ID_HARDWARE = new KeyValuePair<string, int?>("ID_HARDWARE", null);
    }

    [Serializable]
    public sealed class TrkEmerProEmergencyAutoTransmitMode_A22567_Lov
    {
        public static KeyValuePair<string, int?> ID_EMERGENCYVIASILENTAUDIO = new KeyValuePair<string, int?>("ID_EMERGENCYVIASILENTAUDIO", null);
    }

    [Serializable]
    public sealed class TrkEmerProfGeneralEmergencyTalkback_A9268_Lov
    {
        public static KeyValuePair<string, int?> ID_REVERT = new KeyValuePair<string, int?>("ID_REVERT", null);
    }

    [Serializable]
    public sealed class TrkEmerProfGeneralVoiceSignalType_A7500_Lov
    {
        /// <summary>
        /// This is the first entry in the file with a code: the pair ("ID_DIGITAL", 1). The
        /// announcement-group and talkgroup voice signal lists below define the same pair, so those
        /// entries are equal as whole pairs.
        /// </summary>
        public static KeyValuePair<string, int?> ID_DIGITAL = new KeyValuePair<string, int?>("ID_DIGITAL", (int)1);
    }

    [Serializable]
    public sealed class TrkPerAnnouncementGroupAGVoiceSignalType_A7478_Lov
    {
        public static KeyValuePair<string, int?> ID_DIGITAL = new KeyValuePair<string, int?>("ID_DIGITAL", (int)1);
    }

    [Serializable]
    public sealed class TrkPerGeneralDisableTransmitMode_A41742_Lov
    {
        /// <summary>
        /// This list's one entry has code 1.
        /// </summary>
        public static KeyValuePair<string, int?> ID_TGAGDISABLED = new KeyValuePair<string, int?>("ID_TGAGDISABLED", (int)1);
    }

    [Serializable]
    public sealed class TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980_Lov
    {
        /// <summary>
        /// The key carries a _1 suffix and the code is 0, so it does not equal
        /// ID_EMERGENCYTXDISABLED of CnvSysGeneralEmergencyProfileSelection_A19421_Lov, which has
        /// no suffix and a null code.
        /// </summary>
        public static KeyValuePair<string, int?> ID_EMERGENCYTXDISABLED_1 = new KeyValuePair<string, int?>("ID_EMERGENCYTXDISABLED_1", (int)0);
    }

    [Serializable]
    public sealed class TrkPerTalkgroupTxVoiceSignalType_A9575_Lov
    {
        public static KeyValuePair<string, int?> ID_DIGITAL = new KeyValuePair<string, int?>("ID_DIGITAL", (int)1);
    }

    [Serializable]
    public sealed class TrkSysFeaturesChannel_A7647_Lov
    {
        /// <summary>
        /// The pair ("ID_NONE_1", 0) is also defined in TrkSysFeaturesZone_A9717_Lov, so the two
        /// entries are equal as whole pairs.
        /// </summary>
        public static KeyValuePair<string, int?> ID_NONE_1 = new KeyValuePair<string, int?>("ID_NONE_1", (int)0);
    }

    [Serializable]
    public sealed class TrkSysFeaturesHearClear_A36422_Lov
    {
        /// <summary>
        /// Here ID_DISABLED has code 0, while the other three ID_DISABLED entries have null. A
        /// whole-pair Equals of ("ID_DISABLED", 0) with ("ID_DISABLED", null) returns false because
        /// the int? values differ. Comparing Key alone finds the two equal.
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", (int)0);
    }

    [Serializable]
    public sealed class TrkSysFeaturesZone_A9717_Lov
    {
        public static KeyValuePair<string, int?> ID_NONE_1 = new KeyValuePair<string, int?>("ID_NONE_1", (int)0);
    }

    [Serializable]
    public sealed class TrkSysGeneralCoverageType_A7782_Lov
    {
        /// <summary>
        /// This key's code is null, as in most lists whose names are not prefixed TrkSys.
        /// </summary>
        public static KeyValuePair<string, int?> ID_INTRAWACNROAMING = new KeyValuePair<string, int?>("ID_INTRAWACNROAMING", null);
    }

    [Serializable]
    public sealed class TrkSysGeneralSystemKeyType_A38853_Lov
    {
        /// <summary>
        /// This is the only list in the file with two non-null codes: ID_SYSTEMKEY is 0 and
        /// ID_WACNKEY is 1.
        /// </summary>
        public static KeyValuePair<string, int?> ID_SYSTEMKEY = new KeyValuePair<string, int?>("ID_SYSTEMKEY", (int)0);
        public static KeyValuePair<string, int?> ID_WACNKEY = new KeyValuePair<string, int?>("ID_WACNKEY", (int)1);
    }

    [Serializable]
    public sealed class TrkSysGeneralTypeIIFrequencyBand_A12491_Lov
    {
        /// <summary>
        /// At 4, this is the largest code in the file; every other non-null code is 0 or 1.
        /// </summary>
        public static KeyValuePair<string, int?> ID_P_900MHZ = new KeyValuePair<string, int?>("ID_P_900MHZ", (int)4);
    }

    [Serializable]
    public sealed class TrkSysSecureMultikeyDynamicSecureClearStrapping_43489_Lov
    {
        /// <summary>
        /// Each of the four strapping lists defines ("ID_CLEAR", 0), so their entries are equal as
        /// whole pairs and only the declaring class tells them apart.
        /// </summary>
        public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>("ID_CLEAR", (int)0);
    }

    [Serializable]
    public sealed class TrkSysSecureMultikeyFailsoftSecureClearStrapping_43479_Lov
    {
        public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>("ID_CLEAR", (int)0);
    }

    [Serializable]
    public sealed class TrkSysSecureMultikeyInterconnectSecureClearStrapping_43478_Lov
    {
        public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>("ID_CLEAR", (int)0);
    }

    [Serializable]
    public sealed class TrkSysSecureMultikeyPrivateCallSecureClearStrapping_43477_Lov
    {
        public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>("ID_CLEAR", (int)0);
    }

    [Serializable]
    public sealed class ZnChanCfgChannelsTalkgroup_A9276_Lov
    {
        /// <summary>
        /// These are the same keys, with null codes, as the conventional talkgroup ID list at the
        /// top of the file.
        /// </summary>
        public static KeyValuePair<string, int?> ID_ATG = new KeyValuePair<string, int?>("ID_ATG", null);
        public static KeyValuePair<string, int?> ID_DYN = new KeyValuePair<string, int?>("ID_DYN", null);
    }

    [Serializable]
    public sealed class ZoneChannelAssignmentRSIMode_A41831_Lov
    {
        /// <summary>
        /// This ID_DISABLED has a null code, so it equals the ergonomics and secure operation
        /// entries as a whole pair, but not the HearClear entry with code 0.
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", null);
    }
}
