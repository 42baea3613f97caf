#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies Phone operational capabilities of the Talkgroup for Trunking systems.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerFeaturesPhoneOperation_A8701_Lov
    {
        /// <summary>
        /// Specifies Phone operational capabilities of the Talkgroup for Trunking systems.
        /// </summary>
        public CommonTrkPerFeaturesPhoneOperation_A8701_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Disabled: 1-Key Access to Phone directory is prohibited.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: List Only: 1-Key Access to Phone directory is allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_LISTONLY = new KeyValuePair<string, int?>("ID_LISTONLY", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Unlimited: 1-Key Directory Access and place phone calls.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_UNLIMITED = new KeyValuePair<string, int?>("ID_UNLIMITED", 2);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Answer Only: 1-Key Directory Access and only receive phone calls.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_ANSWERONLY = new KeyValuePair<string, int?>("ID_ANSWERONLY", 3);
    }
}
