/*
 * Single custom-range value for the desense timer: ID_DISABLED is stored as the number 0.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkWideRSSIThresholdsDesenseTimer_A7828_CustomRangeLov
    {
		public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED",(int)0);
    }
}
