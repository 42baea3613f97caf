#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Indicates if Secure, Clear, or Selectable mode of operation is configured for individual Announcement Groups.
    /// </summary>
    [Serializable]
    public sealed class CommonTRKPAGTGFLELH_AGSCSTR_Lov
    {
        /// <summary>
        /// Indicates if Secure, Clear, or Selectable mode of operation is configured for individual Announcement Groups.
        /// </summary>
        public CommonTRKPAGTGFLELH_AGSCSTR_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: AG Clear Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> CLEAR = new KeyValuePair<string, int?>("CLEAR", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: AG Secure Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> SECURE = new KeyValuePair<string, int?>("SECURE", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: AG Secure or Clear Selectable Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> SELECTABLE = new KeyValuePair<string, int?>("SELECTABLE", 2);
    }
}
