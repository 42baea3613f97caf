/*
 * Holds the constraint checks for the trunking system's one-touch button feature and its index.
 * Attributes bind each static method to a host field and a check kind: Valid_ItemValue, Valid or
 * Applicable. The two item-value checks filter which list entries the feature field may take, and
 * they carry different ProductCPVersion tags. The Valid check confirms the index fits the chosen
 * feature, and the Applicable check hides the index while the feature is disabled. Each check that
 * rejects a value calls SendInvalidError on self before returning false, reading sibling fields of
 * the trunking-system record and the top-level sets named in ReferSet.
 */
using System.Linq;
using Common.RadioFeatures.Consts;
using BL.Core.Interface;
using Common.RadioFeatures.Utility;
using Pritatro.Common.CustomException;
using ASTRO.RadioFeatures.Consts;
using ASTRO.RadioFeatures.Utility;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Common.RadioFeatures.Constraints.CommonTypeIITrunkingOneTouch
{
    /// <summary>
    /// Registered under the same setting name as the Internal class below, differing only in
    /// ConstraintLevel.
    /// </summary>
    [ConstraintSettingClassAttribute("CommonTypeIITrunkingOneTouch", ConstraintLevel.External)]
    public static class CommonTypeIITrunkingOneTouch_External
    {
        /// <summary>
        /// Constraints for 'Valid_ItemValue'.
        /// [Report number:7443]One Touch.
        /// System Level Constraints for Trunking One-Touch.
        /// Common for Astro25 and Connect Plus Personalities. 
        /// v15.05.00
        /// </summary>
        [HostNode("Valid_ItemValue", CommonModelConsts.TrkSysOneTouchFeature_A8614)]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ProductCPVersion(Version = "-16.00.00")]
        public static bool conOneTchBtnIsStsAndStsAlsIsEnOrMsgAndMsgAlsEnAndTrkSysTypeNotAstro25OrNotStsOrMsg(INode self, string index)
        {
            // The parent of self's record set is the trunking-system record that holds the alias
            // enable flags; index is the candidate list key being tested.
            IRecord record = self.RecSet.Parent as IRecord;
            // Any item other than STATUS or MESSAGE stays accepted.
            bool flag = true;

            if (index == CommonTrkSysOneTouchFeature_A8614_Lov.ID_STATUS.Key)
            {
                flag = ((IBoolField)((INodePath)record).GetField(CommonModelConsts.TrkSysStatusAliasStatusAliasEnable_A9195)).Value;
            }
            else if (index == CommonTrkSysOneTouchFeature_A8614_Lov.ID_MESSAGE.Key)
            {
                flag = ((IBoolField)((INodePath)record).GetField(CommonModelConsts.TrkSysMessageAliasMessageAliasEnable_A8505)).Value;
            }

            if (!flag)
            {
                // Both rejected items report this same error code.
                self.SendInvalidError(CommonErrors.SetFsTxFreqToOneTouchIndex_Error);
            }

            return flag;
        }

        /// <summary>
        /// Constraint Name:	... OneTouchButtonIsStatusAndStsAliasIsEnOrMsgAndMsgAliasEnAndTrkSysTypeNotAstro25OrNotStsOrMsg
        /// Applied Value Range:	All value which greater then 1;
        /// One-Touch Button = "STATUS" and Status Alias Enable = Enabled or One-Touch Button = "MESSAGE" and Message Alias Enable =
        /// Enabled and Trunking System Type Vaule not= "Astro25" with Status or Message Features = Enable,
        /// </summary>
        [HostNode("Valid_ItemValue", CommonModelConsts.TrkSysOneTouchFeature_A8614)]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("Display", Optional = true )]
        [ReferSet("RadioErgonomicsWide", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ProductCPVersion(Version = "16.00.00")]
        public static bool conOneTchBtnIsStsAndStsAlsIsEnOrMsgAndMsgAlsEnAndTrkSysTypeNotAstro25OrNotStsOrMsgR160000(INode self, string index)
        {
            IRecord trunkingSystem = self.RecSet.Parent as IRecord;
            bool flag = true;
            IRecSet displaySet = ((INodePath)self).GetRecSetOfTopLevel("Display");
            IRecSet ergoWideSet = ((INodePath)self).GetRecSetOfTopLevel("RadioErgonomicsWide");
            // ergoType and homeMode stay null when their optional set is missing or empty, and a
            // null value makes the call alert and private call test pass.
            IListField ergoType = displaySet != null && displaySet.Count() > 0 ? ((INodePath)displaySet[0]).GetField("RadErgoWideDispMenu_A21430") as IListField : null;
            IBoolField homeMode = ergoWideSet != null && ergoWideSet.Count() > 0 ? ((INodePath)ergoWideSet[0]).GetField("RadErgoWideHomeModeHomeModeSelection_A8202") as IBoolField : null;
            IRecord radioType = ((INodePath)self).GetRadioIdentityModelOptionRecord("VirtualRadioModel");

            if (index == CommonTrkSysOneTouchFeature_A8614_Lov.ID_STATUS.Key)
            {
                flag = ((IBoolField)((INodePath)trunkingSystem).GetField(CommonModelConsts.TrkSysStatusAliasStatusAliasEnable_A9195)).Value;
            }
            else if (index == CommonTrkSysOneTouchFeature_A8614_Lov.ID_MESSAGE.Key)
            {
                flag = ((IBoolField)((INodePath)trunkingSystem).GetField(CommonModelConsts.TrkSysMessageAliasMessageAliasEnable_A8505)).Value;
            }
            else if (index == CommonTrkSysOneTouchFeature_A8614_Lov.ID_CALLALERT.Key || index == CommonTrkSysOneTouchFeature_A8614_Lov.ID_PRIVATECALL.Key)
            {
                // Rejects only when every term fails: home mode is tiered out, the radio is
                // portable, and the menu value equals the DISABLED key. A portable radio with
                // tiered-out home mode and a disabled menu therefore rejects call alert.
                flag = homeMode == null || ergoType == null || !((INode)homeMode).TieredOut || !UtilityMack.IsPortable(radioType) || ergoType.Value != RadErgoWideDispMenu_A21430_Lov.ID_DISABLED.Key;
            }

            // Returning early means only rejected items reach the choice of error code below.
            if (flag)
            {
                return true;
            }

            // Call alert and private call get their own error, while STATUS and MESSAGE share the
            // other one.
            if(index == CommonTrkSysOneTouchFeature_A8614_Lov.ID_CALLALERT.Key || index == CommonTrkSysOneTouchFeature_A8614_Lov.ID_PRIVATECALL.Key)
            {
                self.SendInvalidError(CommonErrors.TrkOTB_CallAlertOrPriavcyCalldError);
            }
            else
            {
                self.SendInvalidError(CommonErrors.SetFsTxFreqToOneTouchIndex_Error);
            }

            return flag;
        }

        [HostNode("Valid", CommonModelConsts.TrkSysOneTouchIndex_A8618)]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("CommonTypeIIFNEMessageAlias")]
        [ReferSet("CommonTypeIIFNEStatusAlias")]
        [ReferSet("PhoneHotList", Optional = true)]
        [ReferSet("PhoneHotItem", Optional = true)]
        public static bool ConIsTrkOneTouchIndexValid(INode self)
        {
            // The index field's parent record holds both the feature and the index being checked.
            IRecord trunkingSystem = self.Parent as IRecord;
            IListField oneTouchFeature = ((INodePath)trunkingSystem).GetField(CommonModelConsts.TrkSysOneTouchFeature_A8614) as IListField;
            IIntegerField oneTouchIdx = ((INodePath)trunkingSystem).GetField(CommonModelConsts.TrkSysOneTouchIndex_A8618) as IIntegerField;
            // The message and status alias sets are children of the first record in the fixed
            // network equipment set.
            IRecSet messageAlias = ((INode)((INodePath)self).GetRecSetOfTopLevel("CommonTypeIIFixedNetworkEquipment")[0]).GetChild("CommonTypeIIFNEMessageAlias") as IRecSet;
            IRecSet statusAlias = ((INode)((INodePath)self).GetRecSetOfTopLevel("CommonTypeIIFixedNetworkEquipment")[0]).GetChild("CommonTypeIIFNEStatusAlias") as IRecSet;
            IRecSet phoneHotList = ((INodePath)self).GetRecSetOfTopLevel(CommonModelNames.PhoneHotList);
            IRecSet phoneHotItem = null; 
            
            // The phone hot list is optional; when it or its item set is absent, phoneHotItem
            // stays null and a PHONE feature can never pass.
            if(phoneHotList != null && phoneHotList.Count() > 0 && ((INode)phoneHotList[0]).GetChild(CommonModelNames.PhoneHotItem)!=null)
            {
                phoneHotItem = ((INode)phoneHotList[0]).GetChild(CommonModelNames.PhoneHotItem) as IRecSet;
            }

            // A disabled feature accepts any index.
            if (oneTouchFeature.Value == CommonTrkSysOneTouchFeature_A8614_Lov.ID_DISABLED.Key) return true;
            // PHONE needs an index from 1 to 100 that does not exceed the hot item count; with 5
            // items, index 6 fails.
            if (phoneHotItem != null && (oneTouchFeature.Value == CommonTrkSysOneTouchFeature_A8614_Lov.ID_PHONE.Key ) 
                && oneTouchIdx.Value > 0 && oneTouchIdx.Value <= 100 && phoneHotItem.Count() > 0 && oneTouchIdx.Value <= phoneHotItem.Count()) return true;
            // Private call and call alert check only the 1–100 range, not any list count.
            if ((oneTouchFeature.Value == CommonTrkSysOneTouchFeature_A8614_Lov.ID_PRIVATECALL.Key 
                || oneTouchFeature.Value == CommonTrkSysOneTouchFeature_A8614_Lov.ID_CALLALERT.Key) && oneTouchIdx.Value > 0 && oneTouchIdx.Value <= 100) return true;
            // STATUS allows at most 8 and no more than the number of status aliases; with 3
            // aliases, index 4 fails.
            if (oneTouchFeature.Value == CommonTrkSysOneTouchFeature_A8614_Lov.ID_STATUS.Key && oneTouchIdx.Value > 0 && oneTouchIdx.Value <= 8 
                && statusAlias.Count() > 0 && oneTouchIdx.Value <= statusAlias.Count()) return true;
            // MESSAGE allows at most 16 and no more than the number of message aliases.
            if (oneTouchFeature.Value == CommonTrkSysOneTouchFeature_A8614_Lov.ID_MESSAGE.Key && oneTouchIdx.Value > 0 && oneTouchIdx.Value <= 16 
                && messageAlias.Count() > 0 && oneTouchIdx.Value <= messageAlias.Count()) return true;

            // Reached by any feature value not matched above, or by an index outside its range.
            self.SendInvalidError(CommonErrors.SetFsTxFreqToBeTrkOneTouchIndexValid_Error);

            return false;
        }
    }

    [ConstraintSettingClassAttribute("CommonTypeIITrunkingOneTouch", ConstraintLevel.Internal)]
    public static class CommonTypeIITrunkingOneTouch_Internal
    {
        /// <summary>
        /// The index becomes inapplicable exactly when the Valid check above would accept it
        /// unconditionally, which is when the feature is DISABLED.
        /// </summary>
        [HostNode("Applicable", CommonModelConsts.TrkSysOneTouchIndex_A8618)]
        public static bool ConOneTouchBtnIsNotSetToDisabled(INode self)
        {
            IListField fieldFeature = self.GetSibling(CommonModelConsts.TrkSysOneTouchFeature_A8614) as IListField;
            return (fieldFeature.Value != CommonTrkSysOneTouchFeature_A8614_Lov.ID_DISABLED.Key);
        }
    }
}
