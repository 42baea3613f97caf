/*
 * Lists the key strings for one channel assignment list entry, in matching Rx and Tx groups
 * covering enable, spacing, start and end frequency, and start channel number.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIIFNEOBTChanAssignSet
	{
		public CommonTypeIIFNEOBTChanAssignSet() {}
		
        public const string RxEnable = "TrkSysOBTChannelAssignmentListRxEnable_A9001";
        public const string RxSpacingKHz = "TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004";
        public const string RxEndFrequencyMHz = "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012";
        public const string RxStartFrequencyMHz = "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029";
        public const string TxEnable = "TrkSysOBTChannelAssignmentListTxEnable_A9517";
        public const string TxSpacingKHz = "TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520";
        public const string TxEndFrequencyMHz = "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529";
        public const string TxStartFrequencyMHz = "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568";
        /// <summary>
        /// The start channel number keys come after the frequency keys and carry larger suffixes
        /// than them. Rx and Tx suffixes follow no fixed offset (9001 against 9517, 9004 against
        /// 9520), so one key cannot be derived from its partner.
        /// </summary>
        public const string RxStartChannelNumber = "TrkSysOBTChannelAssignmentListRxStartChannelNumber_A20478";
        public const string TxStartChannelNumber = "TrkSysOBTChannelAssignmentListTxStartChannelNumber_A20479";
	}
}
