#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// For the OTARepeater class, specifies the Repeater and Transceiver OTA/OTAR capabilities format for a repeater at a talkgroup OTA service boundary.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkSysGeneralCoverageType_A7782_Lov
    {
        /// <summary>
        /// For the OTARepeater class, specifies the Repeater and Transceiver OTA/OTAR capabilities format for a repeater at a talkgroup OTA service boundary.
        /// </summary>
        public CommonTrkSysGeneralCoverageType_A7782_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Disabled: Does not participate in talkgroup over-the-air services.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", 0);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Uses 1-channel format Trunked SmartZone.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SMARTZONE_1 = new KeyValuePair<string, int?>("ID_SMARTZONE_1", 3);

        /// <summary>
        /// <para>Id: 7.</para>
        /// <para>Value: Omni-Link: uses Wide-Area format.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SMARTZONEOMNILINK = new KeyValuePair<string, int?>("ID_SMARTZONEOMNILINK", 7);

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Disabled: Does not participate in talkgroup over-the-air services.</para>
        /// </summary>
        public static KeyValuePair<string, int?> SMARTNET = new KeyValuePair<string, int?>("SMARTNET", 0);
    }
}
