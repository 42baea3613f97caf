#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Indicates whether the Talkgroup allows unrestricted transmit access based on TGAG setting (SC/CS), or whether transmission in all TGAGs is disabled.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerGeneralDisableTransmitMode_A41742_Lov
    {
        /// <summary>
        /// Indicates whether the Talkgroup allows unrestricted transmit access based on TGAG setting (SC/CS), or whether transmission in all TGAGs is disabled.
        /// </summary>
        public CommonTrkPerGeneralDisableTransmitMode_A41742_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Unrestricted transmit access based on TGAG setting (SC/CS).</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_UNRESTRICTED = new KeyValuePair<string, int?>("ID_UNRESTRICTED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Transmission in all TGAGs is disabled.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_TGAGDISABLED = new KeyValuePair<string, int?>("ID_TGAGDISABLED", 1);
    }
}
