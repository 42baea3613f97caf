#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// selects preferred site status for the talk group.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerPreferredSitesPreferredStatus_A8734_Lov
    {
        /// <summary>
        /// selects preferred site status for the talk group.
        /// </summary>
        public CommonTrkPerPreferredSitesPreferredStatus_A8734_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_NONE = new KeyValuePair<string, int?>("ID_NONE", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Auto, Scan, Joint, Emer.    Least Preferred.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_LEAST = new KeyValuePair<string, int?>("ID_LEAST", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Auto, Scan, Joint, EmerPreferred.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_PREFERRED = new KeyValuePair<string, int?>("ID_PREFERRED", 2);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Auto, Scan, Joint, Emer.    Always Preferred.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_ALWAYS = new KeyValuePair<string, int?>("ID_ALWAYS", 3);

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: None.</para>
        /// </summary>
        public static KeyValuePair<string, int?> NON_PREFERRED_SITE = new KeyValuePair<string, int?>("NON_PREFERRED_SITE", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: Least Preferred.</para>
        /// </summary>
        public static KeyValuePair<string, int?> LEAST_PREFERRED_SITE = new KeyValuePair<string, int?>("LEAST_PREFERRED_SITE", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: Preferred.</para>
        /// </summary>
        public static KeyValuePair<string, int?> PREFERRED_SITE = new KeyValuePair<string, int?>("PREFERRED_SITE", 2);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Always Preferred.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ALWAYS_PREFERRED_SITE = new KeyValuePair<string, int?>("ALWAYS_PREFERRED_SITE", 3);
    }
}
