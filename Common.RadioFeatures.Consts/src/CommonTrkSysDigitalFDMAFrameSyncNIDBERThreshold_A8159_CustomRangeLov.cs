/*
 * The only list here with decimal values: ID_DISABLED is stored as 0, which the int literal
 * converts to decimal.
 */
namespace Common.RadioFeatures.Consts {
	using System;
	using BL.Constructor.Interface;
	using System.Collections.Generic;
	
	[Serializable]
	public sealed class CommonTrkSysDigitalFDMAFrameSyncNIDBERThreshold_A8159_CustomRangeLov {
		public static KeyValuePair<string, decimal?> ID_DISABLED = new KeyValuePair<string, decimal?>("ID_DISABLED", 0);
	}
}
