#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// HCL item type
    /// </summary>
    [Serializable]
    public sealed class CommonTRKP_HCLITEMTYPE_Lov
    {
        /// <summary>
        /// HCL item type
        /// </summary>
        public CommonTRKP_HCLITEMTYPE_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>("NONE", 0);

        /// <summary>
        /// <para>Id: 3817.</para>
        /// <para>Value: $QC_CALLTYPE$.</para>
        /// </summary>
        public static KeyValuePair<string, int?> UCL_CNV_QCII_CALL_HOT_ELL_TYPE = new KeyValuePair<string, int?>("UCL_CNV_QCII_CALL_HOT_ELL_TYPE", 3817);
    }
}
