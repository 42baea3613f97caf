/*
 * Validates the trunked-system message alias number field for ASTRO25 products and keeps it
 * read-only. The value must equal the record's zero-based RecNum plus one.
 */
using BL.Core.Interface;
using BL.Utility.NumUtility;
using Pritatro.CommonCPS.Server;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNEMessageAlias
{
    [ConstraintSettingClass("CommonTypeIIFNEMessageAlias")]
    public class CommonTypeIIFNEMessageAlias_Internal
    {

        [HostNode("Valid", "TrkSysMessageAliasMessageAliasNumber_A8500")]
        [ProductCPVersion(Product = CommonDBConstants.ProductFamily.ASTRO25)]
        public static bool MessageAliasNumber_valid(INode self)
        {
            IRecord aRecParent = (self.Parent as IRecord);
            // RecNum is zero-based, so the first record must hold 1 and the fourth must hold 4. A
            // mismatch sends an invalid error on the field and returns false.
            if ((self as IIntegerField).Value != (aRecParent.RecNum + 1 ))
            { 
                self.SendInvalidError(CommonError.CommonErrorID.ERR_INVALID_IP_ADDRESS);
                return false;//error
            }
            return true;
        }
        [HostNode("Editable", "TrkSysMessageAliasMessageAliasNumber_A8500")]
        [ProductCPVersion(Product = CommonDBConstants.ProductFamily.ASTRO25)]
        public static bool MessageAliasNumber_edit(INode self)
        {
               // Returning false on every call keeps the field read-only, so users cannot break
               // the position rule checked above.
               return false;
        }

    }
}
