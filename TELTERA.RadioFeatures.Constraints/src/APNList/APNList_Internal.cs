/*
 * Makes the carrier, MCC, MNC, APN and type fields of an APN record mandatory. One validity check
 * is registered for all five fields; it sends a mandatory-field error and fails when the hosted
 * string field is null or empty.
 */
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;

namespace TELTERA.RadioFeatures.Constraints.APNList
{
    [ConstraintSettingClass("APN", ConstraintLevel.InternalCrossColumnBasedSharing)]
    public static class APNList_Internal
    {
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAApnListConsts.APN_TELTERA_CARRIER)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAApnListConsts.APN_TELTERA_MCC)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAApnListConsts.APN_TELTERA_MNC)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAApnListConsts.APN_TELTERA_APN)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAApnListConsts.APN_TELTERA_TYPE)]
        [ReferSet(TELTERANodeName.APN)]
        public static bool conMandatoryStrFieldsValidity(INode self)
        {
            // Only string fields are checked, so any node that is not an IStrField passes.
            if ((self is IStrField) &&
                (string.IsNullOrEmpty((self as IStrField).Value)))
            {
                self.SendInvalidError(CPSErrorCodes.PBBMANDATORYFIELDSERROR);
                return false;
            }
            return true;
        }        
    }
}
