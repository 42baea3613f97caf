/*
 * Choice list of two channel assignment types: ID_DOMESTIC is stored as 0 and ID_INTERNATIONAL as
 * 1, with each key equal to its field name.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkSysTypeIIChannelSetupChannelAssignmentType_A7652_Lov
    {
		public static KeyValuePair<string, int?> ID_DOMESTIC = new KeyValuePair<string, int?>("ID_DOMESTIC",(int)0);
		public static KeyValuePair<string, int?> ID_INTERNATIONAL = new KeyValuePair<string, int?>("ID_INTERNATIONAL",(int)1);
    }
}
