/*
 * Three bandwidth choices whose stored numbers are not indexes: ID_P_250KHZ is 100, ID_P_125KHZ is
 * 50 and ID_P_200KHZ is 80. Each number is four tenths of the digits in its name.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov
    {
		public static KeyValuePair<string, int?> ID_P_250KHZ = new KeyValuePair<string, int?>("ID_P_250KHZ",(int)100);
		public static KeyValuePair<string, int?> ID_P_125KHZ = new KeyValuePair<string, int?>("ID_P_125KHZ",(int)50);
		public static KeyValuePair<string, int?> ID_P_200KHZ = new KeyValuePair<string, int?>("ID_P_200KHZ",(int)80);
    }
}
