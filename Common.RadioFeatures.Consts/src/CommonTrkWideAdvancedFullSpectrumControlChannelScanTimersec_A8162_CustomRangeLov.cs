/*
 * One special value for a custom-range scan timer: the key STR_DISABLED is stored as 4, not 0 as
 * in the other disabled entries.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkWideAdvancedFullSpectrumControlChannelScanTimersec_A8162_CustomRangeLov
    {
		public static KeyValuePair<string, int?> STR_DISABLED = new KeyValuePair<string, int?>("STR_DISABLED",(int)4);
    }
}
