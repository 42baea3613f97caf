/*
 * Choice list of receive spacings in which each stored number is twice the digits in the field
 * name, and each key repeats the field name. The sixteen entries rise in declaration order, so
 * sorting by stored number keeps the field order.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysOBTChannelAssignmentListRxSpacingKHz_A9004_Lov
    {
		/// <summary>
		/// Worked case of the doubling: the name digits 625 give the number 1250. The rule holds
		/// for every entry through ID_5000, with 3125 giving 6250 and 4375 giving 8750.
		/// </summary>
		public static KeyValuePair<string, int?> ID_500 = new KeyValuePair<string, int?>("ID_500",(int)1000);
		public static KeyValuePair<string, int?> ID_625 = new KeyValuePair<string, int?>("ID_625",(int)1250);
		public static KeyValuePair<string, int?> ID_1000 = new KeyValuePair<string, int?>("ID_1000",(int)2000);
		public static KeyValuePair<string, int?> ID_1250 = new KeyValuePair<string, int?>("ID_1250",(int)2500);
		public static KeyValuePair<string, int?> ID_1500 = new KeyValuePair<string, int?>("ID_1500",(int)3000);
		public static KeyValuePair<string, int?> ID_1875 = new KeyValuePair<string, int?>("ID_1875",(int)3750);
		public static KeyValuePair<string, int?> ID_2000 = new KeyValuePair<string, int?>("ID_2000",(int)4000);
		public static KeyValuePair<string, int?> ID_2500 = new KeyValuePair<string, int?>("ID_2500",(int)5000);
		public static KeyValuePair<string, int?> ID_3000 = new KeyValuePair<string, int?>("ID_3000",(int)6000);
		public static KeyValuePair<string, int?> ID_3125 = new KeyValuePair<string, int?>("ID_3125",(int)6250);
		public static KeyValuePair<string, int?> ID_3500 = new KeyValuePair<string, int?>("ID_3500",(int)7000);
		public static KeyValuePair<string, int?> ID_3750 = new KeyValuePair<string, int?>("ID_3750",(int)7500);
		public static KeyValuePair<string, int?> ID_4000 = new KeyValuePair<string, int?>("ID_4000",(int)8000);
		public static KeyValuePair<string, int?> ID_4375 = new KeyValuePair<string, int?>("ID_4375",(int)8750);
		public static KeyValuePair<string, int?> ID_4500 = new KeyValuePair<string, int?>("ID_4500",(int)9000);
		public static KeyValuePair<string, int?> ID_5000 = new KeyValuePair<string, int?>("ID_5000",(int)10000);
    }
}
