/*
 * Named choices for one setting. Each is a pair of a name key and the number stored for it, and
 * the four entries take the numbers 0 through 3 in the order they are declared.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonRC_STIS_Lov
    {
		public static KeyValuePair<string, int?> NOINDICATIONDISABLE = new KeyValuePair<string, int?>("NOINDICATIONDISABLE",(int)0);
		public static KeyValuePair<string, int?> ALERTONLY = new KeyValuePair<string, int?>("ALERTONLY",(int)1);
		public static KeyValuePair<string, int?> DISPLAYONLY = new KeyValuePair<string, int?>("DISPLAYONLY",(int)2);
		public static KeyValuePair<string, int?> ALERTDISPLAY = new KeyValuePair<string, int?>("ALERTDISPLAY",(int)3);
    }
}
