/*
 * Two bandwidth choices stored as plain indexes, ID_P_200KHZ as 0 and ID_P_125KHZ as 1, unlike the
 * scaled numbers of the channel bandwidth list.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysTypeIIChannelSetupNPSPACChannelBandwidthkHz_A8571_Lov
    {
		public static KeyValuePair<string, int?> ID_P_200KHZ = new KeyValuePair<string, int?>("ID_P_200KHZ",(int)0);
		public static KeyValuePair<string, int?> ID_P_125KHZ = new KeyValuePair<string, int?>("ID_P_125KHZ",(int)1);
    }
}
