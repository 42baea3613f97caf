#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// This alias indicates the type of conversation being processed for this talkgroup. Private Call conversations refer to this alias for determining conversation specific repeater parameters.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerGeneralConversationType_A7781_Lov
    {
        /// <summary>
        /// This alias indicates the type of conversation being processed for this talkgroup. Private Call conversations refer to this alias for determining conversation specific repeater parameters.
        /// </summary>
        public CommonTrkPerGeneralConversationType_A7781_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Message Trunking: Transmission Timer does not reset with each message fragment within a message conversation.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_MESSAGE = new KeyValuePair<string, int?>("ID_MESSAGE", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Individual Transmission Trunking: no Talk Permit Tone.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_TRANSMISSION = new KeyValuePair<string, int?>("ID_TRANSMISSION", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Interspersed Voice/Data: Transmission Timer does not reset with each message fragment within a message conversation.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_PTTID = new KeyValuePair<string, int?>("ID_PTTID", 2);

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Message Trunking: Transmission Timer does not reset with each message fragment within a message conversation.</para>
        /// </summary>
        public static KeyValuePair<string, int?> MESSAGE_TRUNKING = new KeyValuePair<string, int?>("MESSAGE_TRUNKING", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Individual Transmission Trunking: no Talk Permit Tone.</para>
        /// </summary>
        public static KeyValuePair<string, int?> TRANSMISSION = new KeyValuePair<string, int?>("TRANSMISSION", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Interspersed Voice/Data: Transmission Timer does not reset with each message fragment within a message conversation.</para>
        /// </summary>
        public static KeyValuePair<string, int?> PTTID = new KeyValuePair<string, int?>("PTTID", 2);
    }
}
