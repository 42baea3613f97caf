/*
 * Shows the Wi-Fi list record set only when the first record of the top-level radios set has a
 * model for which IsFusion returns true. A missing radio record leaves the set visible, and a
 * non-string model field passes a null model number.
 */
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;
using CommonUtility;
using RFResourceRepository;

namespace TELTERA.RadioFeatures.Constraints.Wifi_List
{
    [ConstraintSettingClass("WiFiList", ConstraintLevel.ExternalColumnBasedSharing)]
    public static class WifiList_External
    {
        [ReferSet(TELTERANodeName.TELTERARadios)]
        [HostNode(TELTERARadiosConsts.JSON_VISIBLE, TELTERANodeName.RecSet)]
        public static bool ConWifiListIsVisible(INode self)
        {
            IRecord curRadio = self.GetRecSetOfTopLevel(TELTERANodeName.TELTERARadios)[0];
            if (curRadio != null)
            {
                string modelNumber = (curRadio.GetField(TELTERARadiosConsts.A_MODEL_NUMBER) as IStrField)?.Value;
                if (TELTERAModelConverters.IsFusion(modelNumber))
                    return true;
                else
                    return false;
            }
            return true;
        }
    }
}
