/*
 * Collects the key strings for per-talkgroup settings: primary and secondary failsoft frequencies,
 * strapping, key selection, talkgroup ID and voice signal type, plus a set of upper-case
 * TRKPAGTGFLELL_ tokens. Constant names are aliases, so only the string values identify a setting.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIIFNETalkgroupSet
	{
		public CommonTypeIIFNETalkgroupSet() {}
		
        public const string FailsoftRxFrequencyMHz = "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001";
        public const string FailsoftTxFrequencyMHz = "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003";
        public const string TalkgroupFailsoft = "TrkPerTalkgroupTalkgroupFailsoft_A8005";
        /// <summary>
        /// These names abbreviate Frequency as Freq while the strings spell it out, so the field
        /// name cannot be used to rebuild the key.
        /// </summary>
        public const string SecondaryFailsoftRxFreqMHz = "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900";
        public const string SecondaryFailsoftTxFreqMHz = "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902";
        public const string SecureClearStrapping = "TrkPerTalkgroupSecureClearStrapping_A9095";
        public const string KeySelect = "TrkPerTalkgroupKeySelect_A8365";
        public const string TalkgroupID = "TrkPerTalkgroupTalkgroup_A9274";
        public const string TxVoiceSignalType = "TrkPerTalkgroupTxVoiceSignalType_A9575";
        public const string TGSecondaryFailsoft = "TrkPerTalkgroupTGSecondaryFailsoft_A19989";

        /// <summary>
        /// TalkgroupName maps to a TrkSysGeneral string rather than the TrkPerTalkgroup family
        /// above, and FailsoftOperation maps to an upper-case token rather than the
        /// TalkgroupFailsoft string.
        /// </summary>
        public const string TalkgroupName = "TrkSysGeneralKeyofTrunkingTalkgroup_A20742";
        public const string FailsoftOperation = "TRKPAGTGFLELL_FSTGPSEN";
        public const string TRKPAGTGFLELL_TGSCSTR = "TRKPAGTGFLELL_TGSCSTR";
        public const string TRKPAGTGFLELL_TGASTROANSTR = "TRKPAGTGFLELL_TGASTROANSTR";
        public const string TRKPAGTGFLELL_TGKNUM = "TRKPAGTGFLELL_TGKNUM";
        public const string TRKPAGTGFLELL_TGSYSID = "TRKPAGTGFLELL_TGSYSID";
        public const string TRKPAGTGFLELL_TGWACNID = "TRKPAGTGFLELL_TGWACNID";
	}
}
