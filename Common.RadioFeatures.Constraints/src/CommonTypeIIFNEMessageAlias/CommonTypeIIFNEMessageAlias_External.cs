/*
 * Decides whether the message alias number and text fields apply. It collects, for the fixed
 * network equipment record, the reference fields in the trunking system set, then returns the
 * message alias enable flag of the record that owns the first of them.
 */
using System.Linq;
using BL.Core.Interface;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNEMessageAlias
{
    [ConstraintSettingClass("CommonTypeIIFNEMessageAlias", ConstraintLevel.ConstraintLevelExternal)]
    public class CommonTypeIIFNEMessageAlias_External
    {
        [HostNodeAttribute("Applicable", "TrkSysMessageAliasMessageAliasNumber_A8500")]
        [HostNodeAttribute("Applicable", "TrkSysMessageAliasMessageAliasText_A8503")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        [ReferSetAttribute("CommonTypeIITrunkingSystem")]
        public static bool ConBoolTrkSysTrkMsgAlsIndicatorIsEnableAndTrkSysTypeNotAstro25(INode self)
        {
            var refFields = (self as INodePath).GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").ListAllReferFieldsInSet("CommonTypeIITrunkingSystem");

            if (refFields.Any())
            {
                // Only the first reference field is used; its parent record is where the enable
                // flag is read from.
                return ((((refFields[0].Parent) as IRecord) as INodePath).GetField("TrkSysMessageAliasMessageAliasEnable_A8505") as IBoolField).Value;
            }

            // With no reference fields found, the alias fields stay applicable.
            return true;
        }
    }
}
