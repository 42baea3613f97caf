#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Scan List Control Selection
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerFeaturesScanListSelection_A9053_Lov
    {
        /// <summary>
        /// Scan List Control Selection
        /// </summary>
        public CommonTrkPerFeaturesScanListSelection_A9053_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_NONE_1 = new KeyValuePair<string, int?>("ID_NONE_1", 0);
    }
}
