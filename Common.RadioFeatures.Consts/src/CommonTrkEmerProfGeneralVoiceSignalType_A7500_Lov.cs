#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Based on TX Voice Signal Type, Analog or Digital voice or Var Rate Digital voice is Transmitted during the Emergency conversation.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkEmerProfGeneralVoiceSignalType_A7500_Lov
    {
        /// <summary>
        /// Based on TX Voice Signal Type, Analog or Digital voice or Var Rate Digital voice is Transmitted during the Emergency conversation.
        /// </summary>
        public CommonTrkEmerProfGeneralVoiceSignalType_A7500_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Analog.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_ANALOG = new KeyValuePair<string, int?>("ID_ANALOG", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Digital.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DIGITAL = new KeyValuePair<string, int?>("ID_DIGITAL", 1);
    }
}
