using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;

namespace TELTERA.RadioFeatures.Constraints.APNList
{
    [ConstraintSettingClass("APN", ConstraintLevel.InternalCrossColumnBasedSharing)]
    public static class APNList_Internal
    {
        [HostNode(TELTERAApnListConsts.APN_TELTERA_CARRIER, ConstraintJsonKeyDef.ConJsonKey_Validity)]
        [HostNode(TELTERAApnListConsts.APN_TELTERA_MCC, ConstraintJsonKeyDef.ConJsonKey_Validity)]
        [HostNode(TELTERAApnListConsts.APN_TELTERA_MNC, ConstraintJsonKeyDef.ConJsonKey_Validity)]
        [HostNode(TELTERAApnListConsts.APN_TELTERA_APN, ConstraintJsonKeyDef.ConJsonKey_Validity)]
        [HostNode(TELTERAApnListConsts.APN_TELTERA_TYPE, ConstraintJsonKeyDef.ConJsonKey_Validity)]
        [ReferSet(TELTERANodeName.APN)]
        public static bool conMandatoryStrFieldsValidity(INode self)
        {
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
