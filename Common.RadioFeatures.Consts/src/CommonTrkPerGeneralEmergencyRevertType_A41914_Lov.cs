#region Using Directives

using System;
using System.Collections.Generic;

#endregion

// ReSharper disable CheckNamespace
namespace Common.RadioFeatures.Consts
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Specifies the destination(s) for the Emergency revert
    /// </summary>
    [Serializable]
    public sealed class CommonTrkPerGeneralEmergencyRevertType_A41914_Lov
    {
        /// <summary>
        /// Specifies the destination(s) for the Emergency revert
        /// </summary>
        public CommonTrkPerGeneralEmergencyRevertType_A41914_Lov()
        {
        }

        /// <summary>
        /// <para>Id: 0.</para>
        /// <para>Value: Talkgroup.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_TALKGROUPREVERT = new KeyValuePair<string, int?>("ID_TALKGROUPREVERT", 0);

        /// <summary>
        /// <para>Id: 1.</para>
        /// <para>Value: System.</para>
        /// </summary>
        public static KeyValuePair<string, int?> ID_SYSTEMREVERT = new KeyValuePair<string, int?>("ID_SYSTEMREVERT", 1);
    }
}
