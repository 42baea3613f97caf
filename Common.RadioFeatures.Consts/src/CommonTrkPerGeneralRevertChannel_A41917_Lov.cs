#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Channel to revert for Emergency
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerGeneralRevertChannel_A41917_Lov
    {
        /// <summary>
        /// Channel to revert for Emergency
        /// </summary>
        public CommonTrkPerGeneralRevertChannel_A41917_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_NONE_1 = new KeyValuePair<string, int?>("ID_NONE_1", 0);
    }
}
