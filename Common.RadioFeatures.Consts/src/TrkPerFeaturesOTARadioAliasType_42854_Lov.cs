#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Radio Alias type
    /// </summary>
    [Serializable]
    public sealed class TrkPerFeaturesOTARadioAliasType_42854_Lov
    {
        /// <summary>
        /// Radio Alias type
        /// </summary>
        public TrkPerFeaturesOTARadioAliasType_42854_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Disabled.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Decode Only.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DECODEONLY = new KeyValuePair<string, int?>("ID_DECODEONLY", 1);
    }
}
