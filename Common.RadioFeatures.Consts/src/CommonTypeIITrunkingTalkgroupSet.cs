/*
 * Holds the one descriptive key for trunking talkgroup settings.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTypeIITrunkingTalkgroupSet
    {
        public const string Talkgroup = "TrkPerTalkgroup_42163";
    }
}
