/*
 * Decides whether the status-alias number and text fields apply by following the enclosing
 * fixed-network-equipment record to the trunking-system reference fields returned for it. When
 * there is at least one, the status-alias enable flag on the record holding the first reference
 * decides. When there are none, the fields stay applicable.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNEStatusAlias
{
    [ConstraintSettingClassAttribute("CommonTypeIIFNEStatusAlias", ConstraintLevel.External)]
    public static class CommonTypeIIFNEStatusAlias_External
    {
        #region ConBoolTrkSysTrkStsAlsIndicatorIsEnable
        [HostNodeAttribute("Applicable", "TrkSysStatusAliasStatusAliasNumber_A9190")]
        [HostNodeAttribute("Applicable", "TrkSysStatusAliasStatusAliasText_A9193")]
        [ReferSetAttribute("CommonTypeIITrunkingSystem")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConBoolTrkSysTrkStsAlsIndicatorIsEnable(INode self)
        {
            // Each item is a reference field, and its Parent record is where the enable flag
            // lives.
            IList<IRefField> referredRecordList = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").ListAllReferFieldsInSet("CommonTypeIITrunkingSystem");
            // With nothing referring, there is no flag to read, so the rule defaults to
            // applicable.
            if (!referredRecordList.Any())
            {
                return true;
            }
            // Only the first reference counts, and the flags on any later referring records are
            // never read.
            return ((referredRecordList[0].Parent as IRecord).GetField("TrkSysStatusAliasStatusAliasEnable_A9195") as IBoolField).Value;
        }
        #endregion
    }
}
