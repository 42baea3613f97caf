/*
 * Two named values for a custom-range setting: ID_NONE holds the number 0 and STR_NONE holds the
 * number 4095.
 */
using System;
using BL.Constructor.Interface;
using System.Collections.Generic;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class CommonTrkPerAnnouncementGroupAnnouncementGroup_A7444_CustomRangeLov
    {
		public static KeyValuePair<string, int?> ID_NONE = new KeyValuePair<string, int?>("ID_NONE",(int)0);
		public static KeyValuePair<string, int?> STR_NONE = new KeyValuePair<string, int?>("STR_NONE",(int)4095);
    }
}
