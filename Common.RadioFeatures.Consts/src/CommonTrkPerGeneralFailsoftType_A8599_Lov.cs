#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Indicates the Fail Soft type when communication with the System fails.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerGeneralFailsoftType_A8599_Lov
    {
        /// <summary>
        /// Indicates the Fail Soft type when communication with the System fails.
        /// </summary>
        public CommonTrkPerGeneralFailsoftType_A8599_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: No PCN or TG is selected.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Personality selected for Fail Soft.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_PERSONALITY = new KeyValuePair<string, int?>("ID_PERSONALITY", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Talkgroup selected for Fail Soft.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_TALKGROUP = new KeyValuePair<string, int?>("ID_TALKGROUP", 2);
    }
}
