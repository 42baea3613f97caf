/*
 * Choice list of five frequency bands numbered 0 to 4 in declaration order, with ID_VHF first and
 * ID_P_900MHZ last. Each key repeats its field name exactly.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov
    {
		public static KeyValuePair<string, int?> ID_VHF = new KeyValuePair<string, int?>("ID_VHF",(int)0);
		public static KeyValuePair<string, int?> ID_UHF1 = new KeyValuePair<string, int?>("ID_UHF1",(int)1);
		public static KeyValuePair<string, int?> ID_UHF2 = new KeyValuePair<string, int?>("ID_UHF2",(int)2);
		public static KeyValuePair<string, int?> ID_P_700800MHZ = new KeyValuePair<string, int?>("ID_P_700800MHZ",(int)3);
		public static KeyValuePair<string, int?> ID_P_900MHZ = new KeyValuePair<string, int?>("ID_P_900MHZ",(int)4);
    }
}
