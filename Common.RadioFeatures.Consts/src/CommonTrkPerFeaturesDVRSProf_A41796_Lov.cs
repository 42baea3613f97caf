#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// DVRS Profile Selection
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerFeaturesDVRSProf_A41796_Lov
    {
        /// <summary>
        /// DVRS Profile Selection
        /// </summary>
        public CommonTrkPerFeaturesDVRSProf_A41796_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: No valid DVRS profile selected.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DVRSDISABLED = new KeyValuePair<string, int?>("ID_DVRSDISABLED", 0);
    }
}
