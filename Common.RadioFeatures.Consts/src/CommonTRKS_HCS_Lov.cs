#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Defines what kind of Hearclear processing must be done to the received signal
    /// </summary>
    [Serializable]
    public sealed class CommonTRKS_HCS_Lov
    {
        /// <summary>
        /// Defines what kind of Hearclear processing must be done to the received signal
        /// </summary>
        public CommonTRKS_HCS_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>("NONE", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Hover clear 3 spectrum inversion.</para>
        /// </summary>
        public static KeyValuePair<string, int?> COMPANDING = new KeyValuePair<string, int?>("COMPANDING", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Hover clear voice scrambling.</para>
        /// </summary>
        public static KeyValuePair<string, int?> FLUTTERFIGHTER = new KeyValuePair<string, int?>("FLUTTERFIGHTER", 2);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Hover clear continuous voice scrambling.</para>
        /// </summary>
        public static KeyValuePair<string, int?> HEARCLEAR = new KeyValuePair<string, int?>("HEARCLEAR", 3);
    }
}
