#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// PC operational mode for this Talkgroup.
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerCallPagePrivateCallOperation_A8759_Lov
    {
        /// <summary>
        /// PC operational mode for this Talkgroup.
        /// </summary>
        public CommonTrkPerCallPagePrivateCallOperation_A8759_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Response Only allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_RESPONLY = new KeyValuePair<string, int?>("ID_RESPONLY", 0);

        /// <summary>
        /// <para>Id: 2.</para>
        /// <para>Value: List Only allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_LISTONLY = new KeyValuePair<string, int?>("ID_LISTONLY", 2);

        /// <summary>
        /// <para>Id: 3.</para>
        /// <para>Value: Unlimited allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_UNLIMITED = new KeyValuePair<string, int?>("ID_UNLIMITED", 3);

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Response Only allowed.</para>
        /// </summary>
        public static KeyValuePair<string, int?> RESPONLY = new KeyValuePair<string, int?>("RESPONLY", 0);
    }
}
