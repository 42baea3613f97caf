#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Indicates whether the talkgroup voice type specified in Emergency Profile operates in Clear, Secure, or Selectable mode.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkEmerProfGeneralSecureClearStrapping_A9092_Lov
    {
        /// <summary>
        /// Indicates whether the talkgroup voice type specified in Emergency Profile operates in Clear, Secure, or Selectable mode.
        /// </summary>
        public CommonTrkEmerProfGeneralSecureClearStrapping_A9092_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: EP Clear Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>("ID_CLEAR", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: EP Secure Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SECURE = new KeyValuePair<string, int?>("ID_SECURE", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: EP Secure or Clear Selectable Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SELECT = new KeyValuePair<string, int?>("ID_SELECT", 2);
    }
}
