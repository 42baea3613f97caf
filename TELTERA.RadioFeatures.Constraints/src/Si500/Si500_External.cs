/*
 * Shows the Si500 record set only when the first record of the top-level radios set has a model
 * number for which IsFusion returns true. When there is no radio record the set stays visible.
 */
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;
using CommonUtility;

namespace TELTERA.RadioFeatures.Constraints.Si500
{
    [ConstraintSettingClass("Si500", ConstraintLevel.ExternalColumnBasedSharing)]
    public static class Si500_External   
    {
        #region ConSi500IsVisible

        [ReferSet(TELTERANodeName.TELTERARadios)]
        [HostNode(TELTERARadiosConsts.JSON_VISIBLE, TELTERANodeName.RecSet)]
        public static bool ConSi500IsVisible(INode self)
        {
            IRecSet recRadios = self.GetRecSetOfTopLevel(TELTERANodeName.TELTERARadios);
            IRecSet recSi500 = self.GetRecSetOfTopLevel(TELTERANodeName.Si500);
            IRecord curRadio = recRadios[0];
            if (curRadio != null)
            {
                // The null-conditional read hands IsFusion a null model number when the model
                // field is not a string field.
                string modelNumber = (curRadio.GetField(TELTERARadiosConsts.A_MODEL_NUMBER) as IStrField)?.Value;
                if (TELTERAModelConverters.IsFusion(modelNumber))
                    return true;
                else
                    return false;
            }
            return true;
        }
        #endregion
    }
}
