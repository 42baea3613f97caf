#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies whether Talkgroup voice traffic is analog or digital.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerTalkgroupTxVoiceSignalType_A9575_Lov
    {
        /// <summary>
        /// Specifies whether Talkgroup voice traffic is analog or digital.
        /// </summary>
        public CommonTrkPerTalkgroupTxVoiceSignalType_A9575_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Analog.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_ANALOG = new KeyValuePair<string, int?>("ID_ANALOG", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Digital.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DIGITAL = new KeyValuePair<string, int?>("ID_DIGITAL", 1);
    }
}
