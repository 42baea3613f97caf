#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specify alternate zone to search in case of emergency.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerGeneralRevertZone_A41916_Lov
    {
        /// <summary>
        /// Specify alternate zone to search in case of emergency.
        /// </summary>
        public CommonTrkPerGeneralRevertZone_A41916_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_NONE_1 = new KeyValuePair<string, int?>("ID_NONE_1", 0);
    }
}
