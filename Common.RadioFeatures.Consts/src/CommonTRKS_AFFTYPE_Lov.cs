#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Defines whether the auglist or PTT-ID is used to request affiliation.
    /// </summary>
    [Serializable]
    public sealed class CommonTRKS_AFFTYPE_Lov
    {
        /// <summary>
        /// Defines whether the auglist or PTT-ID is used to request affiliation.
        /// </summary>
        public CommonTRKS_AFFTYPE_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: AFF will be sent to Active Unit Group List.</para>
        /// </summary>
        public static KeyValuePair<string, int?> AUTO = new KeyValuePair<string, int?>("AUTO", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: AFF will be sent to Personality's PTT ID</para>
        /// </summary>
        public static KeyValuePair<string, int?> AFF_PTT = new KeyValuePair<string, int?>("AFF_PTT", 1);
    }
}
