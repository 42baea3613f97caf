/*
 * Shows the SimpleTouch record set only when the first record of the top-level radios set has a
 * model number for which IsFusion returns true. A non-string model field passes IsFusion a null
 * model number, and a missing radio record leaves the set visible.
 */
using CommonUtility;

using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;

namespace TELTERA.RadioFeatures.Constraints.SimpleTouch
{
    [ConstraintSettingClass("SimpleTouch", ConstraintLevel.ExternalColumnBasedSharing)]
    public static class SimpleTouch_External
    {
        #region ConSimpleIsVisible

        [ReferSet(TELTERANodeName.TELTERARadios)]
        [HostNode(TELTERARadiosConsts.JSON_VISIBLE, TELTERANodeName.RecSet)]
        public static bool ConSimpleIsVisible(INode self)
        {
            IRecord curRadio = self.GetRecSetOfTopLevel(TELTERANodeName.TELTERARadios)[0];
            if(curRadio != null)
            {
                string modelNumber = (curRadio.GetField(TELTERARadiosConsts.A_MODEL_NUMBER) as IStrField)?.Value;
               if(TELTERAModelConverters.IsFusion(modelNumber))
                    return true;
                else
                    return false;
            }
            return true;
        }
        #endregion

   }
}
