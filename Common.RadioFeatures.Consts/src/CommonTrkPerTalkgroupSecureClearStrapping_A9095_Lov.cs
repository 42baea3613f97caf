#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Indicates whether the Talkgroup Selection operates in clear, secure, or selectable mode. See Software Reference for descriptions of these settings.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerTalkgroupSecureClearStrapping_A9095_Lov
    {
        /// <summary>
        /// Indicates whether the Talkgroup Selection operates in clear, secure, or selectable mode. See Software Reference for descriptions of these settings.
        /// </summary>
        public CommonTrkPerTalkgroupSecureClearStrapping_A9095_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: CLEAR.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>("ID_CLEAR", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: SECURED.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SECURE = new KeyValuePair<string, int?>("ID_SECURE", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: SELECTABLE.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SELECT = new KeyValuePair<string, int?>("ID_SELECT", 2);
    }
}
