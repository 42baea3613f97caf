#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Indicates whether selected Announcement Group (AG) operates in secure, clear, or selectable mode.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerAnnouncementGroupAGSecureClearStrapping_A9089_Lov
    {
        /// <summary>
        /// Indicates whether selected Announcement Group (AG) operates in secure, clear, or selectable mode.
        /// </summary>
        public CommonTrkPerAnnouncementGroupAGSecureClearStrapping_A9089_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: AG Clear Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_CLEAR = new KeyValuePair<string, int?>("ID_CLEAR", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: AG Secure Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SECURE = new KeyValuePair<string, int?>("ID_SECURE", 1);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: AG Secure or Clear Selectable Mode.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SELECT = new KeyValuePair<string, int?>("ID_SELECT", 2);
    }
}
