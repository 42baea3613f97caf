#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Selected item appears on the SELECTED  Soft Menu for active key.
    /// </summary>
    [Serializable]
    public sealed class CommonTRKP_SLITEM_Lov
    {
        /// <summary>
        /// Selected item appears on the SELECTED  Soft Menu for active key.
        /// </summary>
        public CommonTRKP_SLITEM_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>("NONE", 0);
    }
}
