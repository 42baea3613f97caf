#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Use this functionality when the SWITCH is MDTS.
    /// </summary>
    [Serializable]
    public sealed class CommonTRKS_PHONESYS_Lov
    {
        /// <summary>
        /// Use this functionality when the SWITCH is MDTS.
        /// </summary>
        public CommonTRKS_PHONESYS_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>("NONE", 0);
    }
}
