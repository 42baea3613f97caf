#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies AGC mode N/A (Disabled), Standard AGC (long time constant), or Enhanced AGC (short time constant) for talkgroup OTA.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerGeneralAdvancedRFAGC_A7409_Lov
    {
        /// <summary>
        /// Specifies AGC mode N/A (Disabled), Standard AGC (long time constant), or Enhanced AGC (short time constant) for talkgroup OTA.
        /// </summary>
        public CommonTrkPerGeneralAdvancedRFAGC_A7409_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: N/A when LOFI is selected.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Moderate AGC window.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_STANDARD = new KeyValuePair<string, int?>("ID_STANDARD", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Fast AGC window.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_ENHANCED = new KeyValuePair<string, int?>("ID_ENHANCED", 2);
    }
}
