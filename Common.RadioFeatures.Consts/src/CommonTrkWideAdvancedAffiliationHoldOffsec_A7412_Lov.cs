/*
 * Choice list of hold-off values whose key is the number written as text, so the key and the
 * stored number always agree. Each of the eight values is one less than a power of two, running
 * from 1 to 255. Each is the previous value doubled plus one, so 7 gives 15.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkWideAdvancedAffiliationHoldOffsec_A7412_Lov
    {
		public static KeyValuePair<string, int?> ID_1 = new KeyValuePair<string, int?>("1",(int)1);
		public static KeyValuePair<string, int?> ID_3 = new KeyValuePair<string, int?>("3",(int)3);
		public static KeyValuePair<string, int?> ID_7 = new KeyValuePair<string, int?>("7",(int)7);
		public static KeyValuePair<string, int?> ID_15 = new KeyValuePair<string, int?>("15",(int)15);
		public static KeyValuePair<string, int?> ID_31 = new KeyValuePair<string, int?>("31",(int)31);
		public static KeyValuePair<string, int?> ID_63 = new KeyValuePair<string, int?>("63",(int)63);
		public static KeyValuePair<string, int?> ID_127 = new KeyValuePair<string, int?>("127",(int)127);
		public static KeyValuePair<string, int?> ID_255 = new KeyValuePair<string, int?>("255",(int)255);
    }
}
