/*
 * Choice list of three modulator types, each a name key paired with its stored number: ID_C4FM is
 * 0, ID_CQPSK is 1 and ID_WIDE is 2.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysDigitalDigitalModulatorType_A7858_Lov
    {
		public static KeyValuePair<string, int?> ID_C4FM = new KeyValuePair<string, int?>("ID_C4FM",(int)0);
		public static KeyValuePair<string, int?> ID_CQPSK = new KeyValuePair<string, int?>("ID_CQPSK",(int)1);
		public static KeyValuePair<string, int?> ID_WIDE = new KeyValuePair<string, int?>("ID_WIDE",(int)2);
    }
}
