#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Defines whether Emergency Call and or Emergency Alarms are Disabled or Enabled.
    /// </summary>
    [Serializable]
    public sealed class CommonTRKEP_EMERTY_Lov
    {
        /// <summary>
        /// Defines whether Emergency Call and or Emergency Alarms are Disabled or Enabled.
        /// </summary>
        public CommonTRKEP_EMERTY_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Call and Alert function for Emergency Operation is not available.</para>
        /// </summary>
        public static KeyValuePair<string, int?> DISABLED = new KeyValuePair<string, int?>("DISABLED", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Can activate Emergency Call, but cannot receive emergency alarms.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ALARMONLY = new KeyValuePair<string, int?>("ALARMONLY", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Can receive emergency alarm but cannot trigger an emergency alarm.</para>
        /// </summary>
        public static KeyValuePair<string, int?> CALLONLY = new KeyValuePair<string, int?>("CALLONLY", 2);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Can both send and receive emergency alarms.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ALARMCALL = new KeyValuePair<string, int?>("ALARMCALL", 3);
    }
}
