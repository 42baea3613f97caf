/*
 * A single named value for a custom-range setting: the key Infinite maps to the number 0.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTRKEP_EMERRTCNT_CustomRangeLov
    {
		public static KeyValuePair<string, int?> Infinite = new KeyValuePair<string, int?>("Infinite",(int)0);
    }
}
