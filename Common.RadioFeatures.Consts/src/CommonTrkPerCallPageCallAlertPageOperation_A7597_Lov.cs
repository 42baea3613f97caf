#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies the available public call operational capabilities for Trunking systems
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerCallPageCallAlertPageOperation_A7597_Lov
    {
        /// <summary>
        /// Specifies the available public call operational capabilities for Trunking systems
        /// </summary>
        public CommonTrkPerCallPageCallAlertPageOperation_A7597_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: All call access prohibited.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Response Only, 1-Key access allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_RESPONLY = new KeyValuePair<string, int?>("ID_RESPONLY", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: List Only, 1-Key access allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_LISTONLY = new KeyValuePair<string, int?>("ID_LISTONLY", 2);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Unlimited, 1-Key access allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_UNLIMITED = new KeyValuePair<string, int?>("ID_UNLIMITED", 3);
    }
}
