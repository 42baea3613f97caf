/*
 * Two key types as a choice list: ID_SYSTEMKEY is stored as 0 and ID_WACNKEY as 1.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysGeneralSystemKeyType_A38853_Lov
    {
		public static KeyValuePair<string, int?> ID_SYSTEMKEY = new KeyValuePair<string, int?>("ID_SYSTEMKEY",(int)0);
		public static KeyValuePair<string, int?> ID_WACNKEY = new KeyValuePair<string, int?>("ID_WACNKEY",(int)1);
    }
}
