/*
 * Hides the white-list record set when the first radio in the top-level radios set has one of two
 * hard-coded model numbers, and shows it for every other model or when there is no radio record.
 */
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;

namespace TELTERA.RadioFeatures.Constraints.WhiteList
{
    [ConstraintSettingClass("WhiteList", ConstraintLevel.ExternalColumnBasedSharing)]
    public static class WhiteList_External
    {
                #region ConWhiteListIsVisible

        [ReferSet(TELTERANodeName.TELTERARadios)]
        [HostNode(TELTERARadiosConsts.JSON_VISIBLE, TELTERANodeName.RecSet)]
        public static bool ConWhiteListIsVisible(INode self)
         {
                    IRecord curRadio = self.GetRecSetOfTopLevel(TELTERANodeName.TELTERARadios)[0];
                    if (curRadio != null)
                    {
                        string modelNumber = (curRadio.GetField(TELTERARadiosConsts.A_MODEL_NUMBER) as IStrField).Value;
                        // Matching uses exact, case-sensitive string equality, so any other
                        // spelling of these models keeps the list visible.
                        if (modelNumber == "LTTS-TAB16-CAS" || modelNumber == "LEX F10")
                            return false;
                    }
                   return true;
        }
        #endregion

    }
}
