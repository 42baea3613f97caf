/*
 * Decides whether the APN list record set is visible. It takes the first record of the top-level
 * radios set, reads that radio's model number, and shows the set only when
 * TELTERAModelConverters.IsApnConfigurationSupportedByModel accepts that model.
 */
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;
using CommonUtility;

namespace TELTERA.RadioFeatures.Constraints.APNList
{
    [ConstraintSettingClass("APNList", ConstraintLevel.ExternalColumnBasedSharing)]
    public class APNList_External
    {
        #region ConSimpleIsVisible

        [ReferSet(TELTERANodeName.TELTERARadios)]
        [HostNode(TELTERARadiosConsts.JSON_VISIBLE, TELTERANodeName.RecSet)]
        public static bool ConSimpleIsVisible(INode self)
        {
            IRecord curRadio = self.GetRecSetOfTopLevel(TELTERANodeName.TELTERARadios)[0];
            if (curRadio != null)
            {
                string modelNumber = (curRadio.GetField(TELTERARadiosConsts.A_MODEL_NUMBER) as IStrField).Value;
                if (TELTERAModelConverters.IsApnConfigurationSupportedByModel(modelNumber))
                    return true;
                else
                    return false;
            }
            // With no radio record at index 0, the list stays visible by default.
            return true;
        }
        #endregion
}
}
