#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies the Dynamic Talkgroup.
    /// </summary>
    [Serializable]
    public sealed class CommonTRKS_DYNTGPER_Lov
    {
        /// <summary>
        /// Specifies the Dynamic Talkgroup.
        /// </summary>
        public CommonTRKS_DYNTGPER_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>("NONE", 0);
    }
}
