/*
 * Holds the two key strings for a message alias entry, its text and its number, as const values
 * that callers compile in directly.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIIFNEMessageAliasSet
	{
		public CommonTypeIIFNEMessageAliasSet() {}
		
        public const string MessageAliasText = "TrkSysMessageAliasMessageAliasText_A8503";
        public const string MessageAliasNumber = "TrkSysMessageAliasMessageAliasNumber_A8500";
	}
}
