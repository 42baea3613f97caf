/*
 * Holds the two key strings for a control channel entry's receive and transmit frequencies, as
 * const values that callers compile in directly.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIIFNEControlChannelSet
	{
		public CommonTypeIIFNEControlChannelSet() {}
		
        public const string RxFrequencyMHz = "TrkSysControlChannelsRxFrequencyMHz_A9018";
        public const string TxFrequencyMHz = "TrkSysControlChannelsTxFrequencyMHz_A9535";
	}
}
