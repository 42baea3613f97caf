#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Determine if to transmit s-op state or not
    /// </summary>
    [Serializable]
    public sealed class CommonTRKP_TGLSTEN_Lov
    {
        /// <summary>
        /// Determine if to transmit s-op state or not
        /// </summary>
        public CommonTRKP_TGLSTEN_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Allow S-OP State transmission.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ATG = new KeyValuePair<string, int?>("ATG", 0);

        /// <summary>
        /// <para>Id: 65534.</para>
        /// <para>Value: Do not allow S-OP State transmission.</para>
        /// </summary>
        public static KeyValuePair<string, int?> DYN = new KeyValuePair<string, int?>("DYN", 65534);
    }
}
