/*
 * Holds the two key strings for a status alias entry, its text and its number, as compile-time
 * constants.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIIFNEStatusAliasSet
	{
		public CommonTypeIIFNEStatusAliasSet() {}
		
        public const string StatusAliasText = "TrkSysStatusAliasStatusAliasText_A9193";
        public const string StatusAliasNumber = "TrkSysStatusAliasStatusAliasNumber_A9190";
	}
}
