/*
 * Entries 0 through 7 carry the same keys and numbers as
 * CommonTrkSysGeneralConnectToneHz_A7710_Lov, so a stored number from 0 to 7 means the same tone
 * key in both lists. Only ID_DEFAULT, with the number 8, has no match there.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysGeneralFailsoftConnectToneHz_A8007_Lov
    {
		/// <summary>
		/// Declared first, yet its number 8 comes after the 0 to 7 of the tone entries below it.
		/// </summary>
		public static KeyValuePair<string, int?> ID_DEFAULT = new KeyValuePair<string, int?>("ID_DEFAULT",(int)8);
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
