#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies the Zone where this trunking or conventional group is included.
    /// </summary>
    [Serializable]
    public sealed class CommonZone_Lov
    {
        /// <summary>
        /// Specifies the Zone where this trunking or conventional group is included.
        /// </summary>
        public CommonZone_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Pull-down menu that enables the user to select the Zone.</para>
        /// </summary>
        public static KeyValuePair<string, int?> NONE = new KeyValuePair<string, int?>("NONE", 0);
    }
}
