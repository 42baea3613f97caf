#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Indicates whether Tx power level is Hi or Low. Affects -power, +power, max power, and emer power.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkSysFeaturesTxPowerLevel_A9557_Lov
    {
        /// <summary>
        /// Indicates whether Tx power level is Hi or Low. Affects -power, +power, max power, and emer power.
        /// </summary>
        public CommonTrkSysFeaturesTxPowerLevel_A9557_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Power is High: -power, +power, max power, and emer power are available in their respective field.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_HIGH = new KeyValuePair<string, int?>("ID_HIGH", 0);

        /// <summary>
        /// <para>Id: null.</para>
        /// <para>Value: Power is Low.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_LOW = new KeyValuePair<string, int?>("ID_LOW", null);
    }
}
