#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Analog or Digital voice that is transmitted during a talk group conversation.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerAnnouncementGroupAGVoiceSignalType_A7478_Lov
    {
        /// <summary>
        /// Analog or Digital voice that is transmitted during a talk group conversation.
        /// </summary>
        public CommonTrkPerAnnouncementGroupAGVoiceSignalType_A7478_Lov()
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
