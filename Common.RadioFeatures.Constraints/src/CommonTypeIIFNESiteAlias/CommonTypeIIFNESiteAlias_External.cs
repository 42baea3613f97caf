/*
 * Decides whether the site-alias number and text fields apply by following the enclosing
 * fixed-network-equipment record to the trunking-system reference fields returned for it. When
 * there is at least one, the site-alias enable flag on the record holding the first reference
 * decides. When there are none, the fields stay applicable.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNESiteAlias
{
    [ConstraintSettingClassAttribute("CommonTypeIIFNESiteAlias", ConstraintLevel.External)]
    public static class CommonTypeIIFNESiteAlias_External
    {
        #region ConSiteAlsIsEnabledAndApplicableAndSiteAliseTypeIsSite
        [HostNodeAttribute("Applicable", "TrkSysSiteAliasSiteAliasNumber_A9145")]
        [HostNodeAttribute("Applicable", "TrkSysSiteAliasSiteAliasText_A9146")]
        [ReferSetAttribute("CommonTypeIITrunkingSystem")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConSiteAlsIsEnabledAndApplicableAndSiteAliseTypeIsSite(INode self)
        {
            // The returned list holds reference fields, so the record to read is found through
            // each field's Parent rather than taken from the list directly.
            IList<IRefField> referredRecordList = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").ListAllReferFieldsInSet("CommonTypeIITrunkingSystem");
            // With no trunking-system reference there is no enable flag to read, so the rule falls
            // back to applicable.
            if (!referredRecordList.Any())
            {
                return true;
            }
            // Only the first reference is consulted, so if several records refer, their enable
            // flags are ignored.
            return ((referredRecordList[0].Parent as IRecord).GetField("TrkSysSiteAliasSiteAliasEnable_A9148") as IBoolField).Value;
        }
        #endregion
    }
}
