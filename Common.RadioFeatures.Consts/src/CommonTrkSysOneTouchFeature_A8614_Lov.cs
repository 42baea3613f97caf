#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies the One Touch option that appears in the list of One Touch Features when a One Touch Call is initiated.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkSysOneTouchFeature_A8614_Lov
    {
        /// <summary>
        /// Specifies the One Touch option that appears in the list of One Touch Features when a One Touch Call is initiated.
        /// </summary>
        public CommonTrkSysOneTouchFeature_A8614_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 38.</para>
        /// <para>Value: OTC Feature Disabled.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("ID_DISABLED", 38);

        /// <summary>
        /// <para>Id: 32.</para>
        /// <para>Value: OTC invokes Phone.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_PHONE = new KeyValuePair<string, int?>("ID_PHONE", 32);

        /// <summary>
        /// <para>Id: 36.</para>
        /// <para>Value: OTC invokes Private Call.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_PRIVATECALL = new KeyValuePair<string, int?>("ID_PRIVATECALL", 36);

        /// <summary>
        /// <para>Id: 37.</para>
        /// <para>Value: OTC invokes Call Alert Page.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_CALLALERT = new KeyValuePair<string, int?>("ID_CALLALERT", 37);

        /// <summary>
        /// <para>Id: 43.</para>
        /// <para>Value: OTC invokes the Status messaging feature.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_STATUS = new KeyValuePair<string, int?>("ID_STATUS", 43);

        /// <summary>
        /// <para>Id: 44.</para>
        /// <para>Value: OTC invokes Messaging.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_MESSAGE = new KeyValuePair<string, int?>("ID_MESSAGE", 44);
    }
}
