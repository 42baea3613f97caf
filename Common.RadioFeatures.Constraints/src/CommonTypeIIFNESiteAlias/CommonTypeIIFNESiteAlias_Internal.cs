/*
 * Holds two internal rules for the site-alias fields. One is a range check on the alias number
 * that raises a specific error code through the node when it fails. The other makes both alias
 * fields applicable only for one coverage type on the enclosing fixed-network-equipment record.
 * Unlike the external applicability rule, this one does not read the alias enable flag.
 */
using BL.Core.Interface;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Common.RadioFeatures.Consts;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNESiteAlias
{
    [ConstraintSettingClassAttribute("CommonTypeIIFNESiteAlias", ConstraintLevel.Internal)]
    public static class CommonTypeIIFNESiteAlias_Internal
    {
        #region conValidateSiteIDBasedOnSystemType
        [HostNodeAttribute("Valid", "TrkSysSiteAliasSiteAliasNumber_A9145")]
        /// <summary>
        /// The min value is 1, the max value is 64.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool conValidateSiteIDBasedOnSystemType(INode self)
        {
            IIntegerField siteAliasNumIntegerField = self as IIntegerField;

            
            // Both bounds are inclusive, so 1 and 64 pass while 0 and 65 fail.
            if (siteAliasNumIntegerField.Value >= 1 && siteAliasNumIntegerField.Value <= 64)
            {
                return true;
            }
            // The error is raised on the node before returning, so a failure carries this specific
            // code as well as the false result.
            self.SendInvalidError(CPSErrorCodes.TRK_PERTG_SITE_ALIAS_NUMBER);
            return false;
        }
        #endregion
        #region ConSiteAlsIsEnabledAndApplicable
        [HostNodeAttribute("Applicable", "TrkSysSiteAliasSiteAliasText_A9146")]
        [HostNodeAttribute("Applicable", "TrkSysSiteAliasSiteAliasNumber_A9145")]
        public static bool ConSiteAlsIsEnabledAndApplicable(INode self)
        {
            IListField lstCoverageType = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").GetField("TrkSysGeneralCoverageType_A7782") as IListField;
            // Only the ID_SMARTZONE_1 coverage key makes the fields applicable, and any other
            // selected coverage type makes both number and text not applicable.
            return lstCoverageType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key;
        }
        #endregion
    }
}
