/*
 * Defines small value lists, each a sealed class whose public static KeyValuePair<string, int?>
 * fields pair a key string with an integer code. These are static fields, not const, so callers
 * read them at run time instead of compiling the values in. The int? type would allow a null code,
 * although every entry here holds a number. Codes are unique within a class, but several classes
 * reuse the same codes under different keys, so a code alone does not tell which list it belongs
 * to.
 */
using System;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTrkSysFeaturesZone_A9717_Lov
	{
		public CommonTrkSysFeaturesZone_A9717_Lov() {}
		/// <summary>
		/// This is the list's only entry; the Channel list below holds the identical key and code.
		/// </summary>
		public static KeyValuePair<string, int?> ID_NONE_1 = new KeyValuePair<string, int?>(
			"ID_NONE_1", 0);
	}
    
    [Serializable]
	public sealed class CommonTrkSysFeaturesHearClear_A36422_Lov
	{
		public CommonTrkSysFeaturesHearClear_A36422_Lov() {}
		/// <summary>
		/// Codes follow field order 0 to 3. The last code, 3, is numerically 1 | 2, and its key
		/// names both the 1 and the 2 entries.
		/// </summary>
		public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>(
			"ID_DISABLED", 0);
		public static KeyValuePair<string, int?> ID_COMPANDINGONLY = new KeyValuePair<string, int?>(
			"ID_COMPANDINGONLY", 1);
		public static KeyValuePair<string, int?> ID_NOISECANCELLATIONONLY = new KeyValuePair<string, int?>(
			"ID_NOISECANCELLATIONONLY", 2);
		public static KeyValuePair<string, int?> ID_COMPANDINGANDNOISECANCELLATION = new KeyValuePair<string, int?>(
			"ID_COMPANDINGANDNOISECANCELLATION", 3);
	}
    
    [Serializable]
	public sealed class CommonTRKS_DTPROITEMTYPE_Lov
	{
		public CommonTRKS_DTPROITEMTYPE_Lov() {}
		/// <summary>
		/// Item-type lists pair NONE at 0 with one entry whose code is a large number rather than
		/// the next integer, so codes here are not positions in the list.
		/// </summary>
		public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>(
			"NONE", 0);
		public static KeyValuePair<string, int?> DATA_PROF_CMP_TYPE = new KeyValuePair<string, int?>(
			"DATA_PROF_CMP_TYPE", 3923);
	}
    
    /// <summary>
    /// This list and the next two keep the same NONE-plus-one shape, and all four non-zero codes
    /// differ.
    /// </summary>
    [Serializable]
	public sealed class CommonTRKS_TSACILITEMTYPE_Lov
	{
		public CommonTRKS_TSACILITEMTYPE_Lov() {}
		public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>(
			"NONE", 0);
		public static KeyValuePair<string, int?> TRK_SYS_A25_CHAN_ID_DLH_TYPE = new KeyValuePair<string, int?>(
			"TRK_SYS_A25_CHAN_ID_DLH_TYPE", 3851);
	}
    
    [Serializable]
	public sealed class CommonTRKS_TSIIOCALITEMTYPE_Lov
	{
		public CommonTRKS_TSIIOCALITEMTYPE_Lov() {}
		public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>(
			"NONE", 0);
		public static KeyValuePair<string, int?> TRK_SYS_T2_OBT_CHAN_ASGN_DLH_TYPE = new KeyValuePair<string, int?>(
			"TRK_SYS_T2_OBT_CHAN_ASGN_DLH_TYPE", 3833);
	}
    
    [Serializable]
	public sealed class CommonTRKS_SKMFPROLITEMTYPE_Lov
	{
		public CommonTRKS_SKMFPROLITEMTYPE_Lov() {}
		public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>(
			"NONE", 0);
		public static KeyValuePair<string, int?> SEC_KMF_PROF_ELH_TYPE = new KeyValuePair<string, int?>(
			"SEC_KMF_PROF_ELH_TYPE", 3859);
	}
    
    [Serializable]
	public sealed class CommonTRKS_TXTMSGSVC_Lov
	{
		public CommonTRKS_TXTMSGSVC_Lov() {}
		/// <summary>
		/// Codes 0, 1 and 2 run in field order, so here each code equals the entry's zero-based
		/// position.
		/// </summary>
		public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>(
			"NONE", 0);
		public static KeyValuePair<string, int?> LISTONLY = new KeyValuePair<string, int?>(
			"LISTONLY", 1);
		public static KeyValuePair<string, int?> UNLIMITED = new KeyValuePair<string, int?>(
			"UNLIMITED", 2);
	}
    
    [Serializable]
	public sealed class CommonTRKS_INCALRSTTY_Lov
	{
		public CommonTRKS_INCALRSTTY_Lov() { }
		/// <summary>
		/// These entries use the same codes 0 to 2 as the ICUAReset list at the end of the file.
		/// However, these keys lack the ID_ prefix and spell AUTOWCARRIER in full, so key text must
		/// match the list being searched.
		/// </summary>
		public static KeyValuePair<string, int?> MANUAL = new KeyValuePair<string, int?>("MANUAL", 0);
		public static KeyValuePair<string, int?> AUTO = new KeyValuePair<string, int?>("AUTO", 1);
		public static KeyValuePair<string, int?> AUTOWCARRIER = new KeyValuePair<string, int?>("AUTOWCARRIER", 2);
	}
    
    [Serializable]
	public sealed class CommonTRKS_RMBASETM_Lov
	{
		public CommonTRKS_RMBASETM_Lov() {}
		/// <summary>
		/// The number inside each key is not its code: SEC_C45 carries 2, because codes count 0 to
		/// 3 in field order.
		/// </summary>
		public static KeyValuePair<string, int?> SEC_C15 = new KeyValuePair<string, int?>(
			"SEC_C15", 0);
		public static KeyValuePair<string, int?> SEC_C30 = new KeyValuePair<string, int?>(
			"SEC_C30", 1);
		public static KeyValuePair<string, int?> SEC_C45 = new KeyValuePair<string, int?>(
			"SEC_C45", 2);
		public static KeyValuePair<string, int?> SEC_C60 = new KeyValuePair<string, int?>(
			"SEC_C60", 3);
	}
    
    [Serializable]
	public sealed class CommonTRKS_BDSEL_Lov
	{
		public CommonTRKS_BDSEL_Lov() {}
		public static KeyValuePair<string, int?> VHF = new KeyValuePair<string, int?>(
			"VHF", 0);
		public static KeyValuePair<string, int?> UHFB1 = new KeyValuePair<string, int?>(
			"UHFB1", 1);
		public static KeyValuePair<string, int?> UHFB2 = new KeyValuePair<string, int?>(
			"UHFB2", 2);
		/// <summary>
		/// C# identifiers cannot start with a digit, so these two fields carry a STR_ prefix, and
		/// their key strings repeat it.
		/// </summary>
		public static KeyValuePair<string, int?> STR_700800 = new KeyValuePair<string, int?>(
			"STR_700800", 3);
		public static KeyValuePair<string, int?> STR_900 = new KeyValuePair<string, int?>(
			"STR_900", 4);
	}
    
    [Serializable]
	public sealed class CommonTrkSysSecureMultikeyFailsoftSecureClearStrapping_43479_Lov
	{
		public CommonTrkSysSecureMultikeyFailsoftSecureClearStrapping_43479_Lov() {}
		/// <summary>
		/// This strapping list and the next three are identical in keys and codes (CLEAR 0, SECURE
		/// 1, SELECT 2) and differ only in class name, so an edit to one is not reflected in the
		/// others.
		/// </summary>
		public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>(
			"ID_CLEAR", 0);
		public static KeyValuePair<string, int?> ID_SECURE = new KeyValuePair<string, int?>(
			"ID_SECURE", 1);
		public static KeyValuePair<string, int?> ID_SELECT = new KeyValuePair<string, int?>(
			"ID_SELECT", 2);
	}
    
    [Serializable]
	public sealed class CommonTrkSysSecureMultikeyPrivateCallSecureClearStrapping_43477_Lov
	{
		public CommonTrkSysSecureMultikeyPrivateCallSecureClearStrapping_43477_Lov() {}
		public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>(
			"ID_CLEAR", 0);
		public static KeyValuePair<string, int?> ID_SECURE = new KeyValuePair<string, int?>(
			"ID_SECURE", 1);
		public static KeyValuePair<string, int?> ID_SELECT = new KeyValuePair<string, int?>(
			"ID_SELECT", 2);
	}
    
    [Serializable]
	public sealed class CommonTrkSysSecureMultikeyInterconnectSecureClearStrapping_43478_Lov
	{
		public CommonTrkSysSecureMultikeyInterconnectSecureClearStrapping_43478_Lov() {}
		public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>(
			"ID_CLEAR", 0);
		public static KeyValuePair<string, int?> ID_SECURE = new KeyValuePair<string, int?>(
			"ID_SECURE", 1);
		public static KeyValuePair<string, int?> ID_SELECT = new KeyValuePair<string, int?>(
			"ID_SELECT", 2);
	}
    
    [Serializable]
	public sealed class CommonTrkSysSecureMultikeyDynamicSecureClearStrapping_43489_Lov
	{
		public CommonTrkSysSecureMultikeyDynamicSecureClearStrapping_43489_Lov() {}
		public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>(
			"ID_CLEAR", 0);
		public static KeyValuePair<string, int?> ID_SECURE = new KeyValuePair<string, int?>(
			"ID_SECURE", 1);
		public static KeyValuePair<string, int?> ID_SELECT = new KeyValuePair<string, int?>(
			"ID_SELECT", 2);
	}
    
    [Serializable]
	public sealed class CommonTrkSysFeaturesTxBaseTimeSec_A9512_Lov
	{
		public CommonTrkSysFeaturesTxBaseTimeSec_A9512_Lov() {}
		/// <summary>
		/// Here the key is the bare number text, not the field name: ID_15 has key "15" and code 0,
		/// so key and code never agree, and "45" maps to 2.
		/// </summary>
		public static KeyValuePair<string, int?> ID_15 = new KeyValuePair<string, int?>(
			"15", 0);
		public static KeyValuePair<string, int?> ID_30 = new KeyValuePair<string, int?>(
			"30", 1);
		public static KeyValuePair<string, int?> ID_45 = new KeyValuePair<string, int?>(
			"45", 2);
		public static KeyValuePair<string, int?> ID_60 = new KeyValuePair<string, int?>(
			"60", 3);
	}
    
    [Serializable]
	public sealed class CommonTrkSysFeaturesChannel_A7647_Lov
	{
		public CommonTrkSysFeaturesChannel_A7647_Lov() {}
		public static KeyValuePair<string, int?> ID_NONE_1 = new KeyValuePair<string, int?>(
			"ID_NONE_1", 0);
	}
    
    [Serializable]
	public sealed class CommonTrkSysFeaturesICUAReset_A8249_Lov
	{
		public CommonTrkSysFeaturesICUAReset_A8249_Lov() {}
		/// <summary>
		/// Codes match the INCALRSTTY list above; this copy keeps the ID_ prefix and uses the
		/// shorter ID_AUTOWCARR.
		/// </summary>
		public static KeyValuePair<string, int?> ID_MANUAL = new KeyValuePair<string, int?>(
			"ID_MANUAL", 0);
		public static KeyValuePair<string, int?> ID_AUTO = new KeyValuePair<string, int?>(
			"ID_AUTO", 1);
		public static KeyValuePair<string, int?> ID_AUTOWCARR = new KeyValuePair<string, int?>(
			"ID_AUTOWCARR", 2);
	}
}
