#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// EP Composite ID - in which case Labtool will not display this IDD. This IDD must not reside in a list in Labtool.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980_Lov
    {
        /// <summary>
        /// EP Composite ID - in which case Labtool will not display this IDD. This IDD must not reside in a list in Labtool.
        /// </summary>
        public CommonTrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: srcEmergencyTxType1.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_EMERGENCYTXDISABLED_1 = new KeyValuePair<string, int?>("ID_EMERGENCYTXDISABLED_1", 0);
    }
}
