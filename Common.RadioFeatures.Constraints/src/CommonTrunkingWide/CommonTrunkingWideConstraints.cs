using BL.Core.Interface;
using BL.Core.Interface.Support;

using Pritatro.Common.Utilities;
using Pritatro.Common.CustomException;
using Pritatro.Common.MetaData.Core;
using Pritatro.Common.MetaData.Core.Constraint;
using Pritatro.CommonCPS.Server.Constraints;
using Pritatro.CommonCPS.Server.Derivation.CPS_TRBOData;

using Pritatro.CommonCPS.Server.Utility.Helper;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CPSMetaData;
using ASTRO.RadioFeatures.Consts;
using Common.RadioFeatures.Consts;
using Pritatro.CommonCPS.Server.Objects;
using FunctionModule;
using DataServices;

using Pritatro.CommonCPS.Server.EntityModel;

namespace Common.RadioFeatures.Constraints.CommonTrunkingWide
{
    [ConstraintSettingClassAttribute("CommonTrunkingWide", ConstraintLevel.LevelExternal)]
    public static class CommonTrunkingWide_External
    {
        /// <summary>
        /// IF Trunking Wide/RC_GEN_SETS_RC_STIS_A5380/RC_DISABLEALLT_A5364 is TRUE 
        /// THEN 
        /// Trunking Wide/RC_GEN_SETS_RC_STIS_A5380 can NOT be Alert/Display or Alert Only
        /// </summary>
        [HostNode("Valid_ItemValue", "RC_STIS")]
        [ReferSet("GeneralSettings")]
        public static bool InformSiteTrunking_Valid(INode self, string value)
        {
            if ((((self as INodePath).GetRecSetOfTopLevel("GeneralSettings")[0] as INodePath).GetField("RC_DISABLEALLT") as IBoolField).Value)
            {
                if (value == CommonRC_STIS_Lov.ALERTDISPLAY.Key || value == CommonRC_STIS_Lov.ALERTONLY.Key)
                {
                    ((INodeInteraction)self).SendInvalidError(CPSErrorCodes.default_error);
                    return false;
                }
            }

            return true;
        }


        //Applicable when the fixed network equipment of any ASTRO25 trunking system is Phase 2 voice capable
        [HostNode("Applicable", "TrkWideLabtoolPhase2ScramblingDisable_A37983")]
        [ReferSet("ASTRO25TrunkingSystem")]
        [ReferSet("ASTRO25FixedNetworkEquipment")]
        public static bool ConIsPhase2ScramblingDisableApplicable(INode self)
        {
            foreach (var trunkingSystem in (self as INodePath).GetRecSetOfTopLevel("ASTRO25TrunkingSystem")) //Detail: PCBIL00409728
            {
                var fne = (trunkingSystem as INodePath).GetField("TrkSysFixedNetworkEquipment_42165") as IRefField;

                if (fne.SelRecord != null)
                {
                    if (((fne.SelRecord as INodePath).GetField("TrkSysASTRO25Phase2VoiceCapable_A37972") as IBoolField).Value)
                        return true;
                }
            }

            return false;
        }

    }

    [ConstraintSettingClassAttribute("CommonTrunkingWide", ConstraintLevel.LevelInternal)]
    public static class CommonTrunkingWide_Internal
    {
        /// <summary>
        /// Check if Product family is SMARTZone , CS_RSSI_ACCEP_A8989 constraint therhold max  is   CS_RSSI_GOOD_A8992  - 1
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Max", "TrkWideRSSIThresholdsRSSIAcceptableThreshold_A8989")]
        public static int SMARTZoneRSSIThresholdsRSSIAcceptableThreshold_Max(INode self)
        {
            return (self.GetSibling("TrkWideRSSIThresholdsRSSIGoodThreshold_A8992") as IIntegerField).Value - 1;
        }
        /// <summary>
        /// Check if Product family is SMARTZone ,CS_RSSI_GOOD_A8992 constraint therhold min  is   CS_RSSI_ACCEP_A8989 + 1
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Min", "TrkWideRSSIThresholdsRSSIGoodThreshold_A8992")]
        public static int SMARTZoneRSSIThresholdsRSSIGoodThreshold_Min(INode self)
        {
            return (self.GetSibling("TrkWideRSSIThresholdsRSSIAcceptableThreshold_A8989") as IIntegerField).Value + 1;
        }

        /// <summary>
        /// Check if Product family is SMARTZone , CS_RSSI_GOOD_A8992 constraint therhold max is CS_RSSI_VGOOD_A8996 - 1
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Max", "TrkWideRSSIThresholdsRSSIGoodThreshold_A8992")]
        public static int SMARTZoneRSSIThresholdsRSSIGoodThreshold_Max(INode self)
        {
            return (self.GetSibling("TrkWideRSSIThresholdsRSSIVeryGoodThreshold_A8996") as IIntegerField).Value - 1;
        }

        /// <summary>
        /// Check if Product family is SMARTZone ,CS_RSSI_VGOOD_A8996 constraint therhold min is CS_RSSI_GOOD_A8992 + 1
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Min", "TrkWideRSSIThresholdsRSSIVeryGoodThreshold_A8996")]
        public static int SMARTZoneRSSIThresholdsRSSIVeryGoodThreshold_Min(INode self)
        {
            return (self.GetSibling("TrkWideRSSIThresholdsRSSIGoodThreshold_A8992") as IIntegerField).Value + 1;
        }

        /// <summary>
        /// Check if Product family is SMARTZone , CS_RSSI_VGOOD_A8996 constraint therhold max is CS_RSSI_EXCL_A8991  -  1
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Max", "TrkWideRSSIThresholdsRSSIVeryGoodThreshold_A8996")]
        public static int SMARTZoneRSSIThresholdsRSSIVeryGoodThreshold_Max(INode self)
        {
            return (self.GetSibling("TrkWideRSSIThresholdsRSSIExcellentThreshold_A8991") as IIntegerField).Value - 1;
        }

        /// <summary>
        /// Check if Product family is SMARTZone ,CS_RSSI_EXCL_A8991 constraint therhold min is CS_RSSI_VGOOD_A8996 + 1
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Min", "TrkWideRSSIThresholdsRSSIExcellentThreshold_A8991")]
        public static int SMARTZoneRSSIThresholdsRSSIExcellentThreshold_Min(INode self)
        {
            return (self.GetSibling("TrkWideRSSIThresholdsRSSIVeryGoodThreshold_A8996") as IIntegerField).Value + 1;
        }

        /// <summary>
        /// Check when Product family is SMARTZone/SMARTZone_Omni, the min rang of Constant K1 is Constant K2
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Min", "TrkWideFilterConstantsFilterConstantK1_A8114")]
        public static int SMARTZoneFilterConstantsFilterConstantK1_Min(INode self)
        {
            return (self.GetSibling("TrkWideFilterConstantsFilterConstantK2_A8115") as IIntegerField).Value;
        }
        /// <summary>
        /// Check when Product family is SMARTZone/SMARTZone_Omni, the min rang of Constant K2 is Constant K3
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Min", "TrkWideFilterConstantsFilterConstantK2_A8115")]
        public static int SMARTZoneFilterConstantsFilterConstantK2_Min(INode self)
        {
            return (self.GetSibling("TrkWideFilterConstantsFilterConstantK3_A8116") as IIntegerField).Value;
        }

        /// <summary>
        /// Check when Product family is SMARTZone/SMARTZone_Omni, the max rang of Constant K2 is Constant K1
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Max", "TrkWideFilterConstantsFilterConstantK2_A8115")]
        public static int SMARTZoneFilterConstantsFilterConstantK2_Max(INode self)
        {
            return (self.GetSibling("TrkWideFilterConstantsFilterConstantK1_A8114") as IIntegerField).Value;
        }
        /// <summary>
        /// Check when Product family is SMARTZone/SMARTZone_Omni, the max rang of Constant K3 is Constant K2
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Max", "TrkWideFilterConstantsFilterConstantK3_A8116")]
        public static int SMARTZoneFilterConstantsFilterConstantK3_Max(INode self)
        {
            return (self.GetSibling("TrkWideFilterConstantsFilterConstantK2_A8115") as IIntegerField).Value;
        }

        /// <summary>
        /// Check when Product family is SMARTZone/SMARTZone_Omni, the max rang of Constant T1 is Constant T2
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Max", "TrkWideFilterConstantsFilterThresholdConstantT1_A8117")]
        public static int SMARTZoneThresholdConstantsFilterThresholdConstantT1_Max(INode self)
        {
            return (self.GetSibling("TrkWideFilterConstantsFilterThresholdConstantT2_A8118") as IIntegerField).Value;
        }
        /// <summary>
        /// Check when Product family is SMARTZone/SMARTZone_Omni, the min rang of Constant T2 is Constant T1
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Min", "TrkWideFilterConstantsFilterThresholdConstantT2_A8118")]
        public static int SMARTZoneThresholdConstantsFilterThresholdConstantT2_Min(INode self)
        {
            return (self.GetSibling("TrkWideFilterConstantsFilterThresholdConstantT1_A8117") as IIntegerField).Value;
        }
        /// <summary>
        /// Check when Product family is SMARTZone/SMARTZone_Omni, the max rang of Constant T2 is Constant T3
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Max", "TrkWideFilterConstantsFilterThresholdConstantT2_A8118")]
        public static int SMARTZoneThresholdConstantsFilterThresholdConstantT2_Max(INode self)
        {
            return (self.GetSibling("TrkWideFilterConstantsFilterThresholdConstantT3_A8119") as IIntegerField).Value;
        }
        /// <summary>
        /// Check when Product family is SMARTZone/SMARTZone_Omni, the min rang of Constant T3 is Constant T2
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        [HostNode("Min", "TrkWideFilterConstantsFilterThresholdConstantT3_A8119")]
        public static int SMARTZoneThresholdConstantsFilterThresholdConstantT3_Min(INode self)
        {
            return (self.GetSibling("TrkWideFilterConstantsFilterThresholdConstantT2_A8118") as IIntegerField).Value;
        }

        #region ASTRO R01.08.00 start here
        [HostNode("PassiveValueSetter", "TRKSZE_FSCCSIND")]
        public static void TRKSZE_FSCCSIND_ValueSetter(INode self)
        {
            IIntegerField siteScan = self as IIntegerField;
            int test = (self.GetSibling("TrkWideAdvancedFullSpectrumControlChannelScanTimersec_A8162") as IIntegerField).Value;

            if (test == CommonTrkWideAdvancedFullSpectrumControlChannelScanTimersec_A8162_CustomRangeLov.STR_DISABLED.Value)
                siteScan.Value = 0;
            else
                siteScan.Value = 1;
        }
        #endregion
    }
}
