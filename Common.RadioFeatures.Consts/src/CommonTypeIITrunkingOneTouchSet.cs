/*
 * Holds the three key strings for a one-touch entry, naming its feature, its button and its index,
 * as compile-time constants.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
	public sealed class CommonTypeIITrunkingOneTouchSet
	{
		public CommonTypeIITrunkingOneTouchSet() {}
        
        public const string Feature = "TrkSysOneTouchFeature_A8614";
        public const string Button = "TrkSysOneTouchButton_A19763";
        public const string Index = "TrkSysOneTouchIndex_A8618";
	}
}
