/*
 * One named value for a custom-range timer setting: the key ID_INFINITE is stored as the number 0.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkPerGeneralTimeOutTimersec_A9379_CustomRangeLov
    {
		public static KeyValuePair<string, int?> ID_INFINITE = new KeyValuePair<string, int?>("ID_INFINITE",(int)0);
    }
}
