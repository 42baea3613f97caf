/*
 * Two keys for one custom-range ring time: ID_INFINITE holds 0 while Infinite holds 60, so the two
 * keys carry different numbers.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkWideGeneralIndividualCallMaxTargetRingTimesec_A8290_CustomRangeLov
    {
		public static KeyValuePair<string, int?> ID_INFINITE = new KeyValuePair<string, int?>("ID_INFINITE",(int)0);
		public static KeyValuePair<string, int?> Infinite = new KeyValuePair<string, int?>("Infinite",(int)60);
    }
}
