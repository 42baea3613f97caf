#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Switch mode to enable or disable private call functionality
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerCallPagePrivateCallType_A8760_Lov
    {
        /// <summary>
        /// Switch mode to enable or disable private call functionality
        /// </summary>
        public CommonTrkPerCallPagePrivateCallType_A8760_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Enhanced and Basic PC access prohibited.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Enhanced and Basic PC allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_PCII = new KeyValuePair<string, int?>("ID_PCII", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Only Enhanced Call allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_ENHANCEDUNITTOUNIT = new KeyValuePair<string, int?>("ID_ENHANCEDUNITTOUNIT", 2);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Only Basic Call allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_PCWITHCA = new KeyValuePair<string, int?>("ID_PCWITHCA", 3);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Enhanced and Basic PC allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> PCII = new KeyValuePair<string, int?>("PCII", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Only Enhanced Call allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ENHANCEDUNITTOUNIT = new KeyValuePair<string, int?>("ENHANCEDUNITTOUNIT", 2);
    }
}
