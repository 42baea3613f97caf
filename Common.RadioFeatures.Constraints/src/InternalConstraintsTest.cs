/*
 * Registers a field-level constraint for the CommonTrunkingWide setting class. Its Valid check on
 * the phone auto-dial holdoff node accepts every value by returning true.
 */
using BL.Core.Interface;
using Common.RadioFeatures.Consts;

using ASTRO.RadioFeatures.Constraints.Utility;
using ASTRO.RadioFeatures.Consts;
using Pritatro.Common.CustomException;

namespace Common.RadioFeatures.Constraints
{
    [ConstraintSettingClass("CommonTrunkingWide", ConstraintLevel.FIELD)]
    public static class InternalConstraintsTest
    {
        #region testConstraint

        [HostNode("Valid", "TrkWideGeneralPhoneAutoDialHoldoffms_A7506")]
        public static bool ConPhoneAutoDialHoldoffValid(INode self)
        {
            return true;
        }

        #endregion
    }//end of class
}//end of namespace
