/*
 * Choice list of eight connect tones stored as the numbers 0 through 7. Each field name carries
 * digits that the key splits with PT and ends with HZ, so ID_10588 has the key STR_105PT88HZ. The
 * stored numbers follow declaration order rather than the digits, so ID_10588 is 0 while the
 * smaller ID_7660 is 1.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysGeneralConnectToneHz_A7710_Lov
    {
		public static KeyValuePair<string, int?> ID_10588 = new KeyValuePair<string, int?>("STR_105PT88HZ",(int)0);
		public static KeyValuePair<string, int?> ID_7660 = new KeyValuePair<string, int?>("STR_76PT60HZ",(int)1);
		public static KeyValuePair<string, int?> ID_8372 = new KeyValuePair<string, int?>("STR_83PT72HZ",(int)2);
		public static KeyValuePair<string, int?> ID_9000 = new KeyValuePair<string, int?>("STR_90PT00HZ",(int)3);
		public static KeyValuePair<string, int?> ID_9730 = new KeyValuePair<string, int?>("STR_97PT30HZ",(int)4);
		public static KeyValuePair<string, int?> ID_11613 = new KeyValuePair<string, int?>("STR_116PT13HZ",(int)5);
		public static KeyValuePair<string, int?> ID_12857 = new KeyValuePair<string, int?>("STR_128PT57HZ",(int)6);
		public static KeyValuePair<string, int?> ID_13846 = new KeyValuePair<string, int?>("STR_138PT46HZ",(int)7);
    }
}
