#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies the TalkGroup priority selection capabilities for the fast scan feature.
    /// </summary>
    [Serializable]
    public sealed class CommonTRKPAGTGFLELL_FSTGPSEN_Lov
    {
        /// <summary>
        /// Specifies the TalkGroup priority selection capabilities for the fast scan feature.
        /// </summary>
        public CommonTRKPAGTGFLELL_FSTGPSEN_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: TG Scan priority selection disabled.</para>
        /// </summary>
        public static KeyValuePair<string, int?> STR_DISABLED = new KeyValuePair<string, int?>("STR_DISABLED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Primary TalkGroup selection only.</para>
        /// </summary>
        public static KeyValuePair<string, int?> PRIMARYONLY = new KeyValuePair<string, int?>("PRIMARYONLY", 1);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Primary and Secondary Talkgroup selection available.</para>
        /// </summary>
        public static KeyValuePair<string, int?> PRIMARYSECONDARY = new KeyValuePair<string, int?>("PRIMARYSECONDARY", 3);
    }
}
