/*
 * Holds talkgroup-level constraint rules that read sibling fields in the same talkgroup record, or
 * fields on the enclosing fixed-network-equipment record. The Editable and Applicable rules gate
 * the failsoft frequency fields and key selection on a failsoft mode list, the failsoft enable
 * flags or the secure/clear strapping. The Valid rules check the talkgroup number against the
 * frequency band, the strapping against voice signal type and bandwidth, and the voice signal type
 * against the band, each raising its own error code. ProductCPVersionAttribute splits several
 * rules between the XTS and VHT families, so one field can carry different rules per product. No
 * state is shared between methods.
 */
using System;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Common.RadioFeatures.Consts;
using Pritatro.Common.CustomException;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNETalkgroup
{
    [ConstraintSettingClassAttribute("CommonTypeIIFNETalkgroup", ConstraintLevel.Internal)]
    public static class CommonTypeIIFNETalkgroup_Internal
    {
        #region SecondaryFailsoftTxFreqMHz_Editable
        [HostNodeAttribute("Editable", "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")]
        [HostNodeAttribute("Editable", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")]
        [ProductCPVersionAttribute(Product = ProductFamily.XTS)]
        public static bool SecondaryFailsoftTxFreqMHz_Editable(INode self)
        {
            // The secondary failsoft Rx and Tx frequencies are editable only in the
            // PRIMARYSECONDARY mode, and every other mode locks them.
            IListField TRKPAGTGFLELL_FSTGPSEN = self.GetSibling("TRKPAGTGFLELL_FSTGPSEN") as IListField;

            return TRKPAGTGFLELL_FSTGPSEN.Value == CommonTRKPAGTGFLELL_FSTGPSEN_Lov.PRIMARYSECONDARY.Key;
        }
        #endregion

        #region FailsoftTxFrequencyMHz_Editable
        [HostNodeAttribute("Editable", "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")]
        [HostNodeAttribute("Editable", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")]
        [ProductCPVersionAttribute(Product = ProductFamily.XTS)]
        public static bool FailsoftTxFrequencyMHz_Editable(INode self)
        {
            IListField TRKPAGTGFLELL_FSTGPSEN = self.GetSibling("TRKPAGTGFLELL_FSTGPSEN") as IListField;
            // The primary failsoft frequencies are editable in either PRIMARYSECONDARY or
            // PRIMARYONLY mode, so they are also open in one mode where the secondary ones are
            // locked.
            return TRKPAGTGFLELL_FSTGPSEN.Value == CommonTRKPAGTGFLELL_FSTGPSEN_Lov.PRIMARYSECONDARY.Key ||
                TRKPAGTGFLELL_FSTGPSEN.Value == CommonTRKPAGTGFLELL_FSTGPSEN_Lov.PRIMARYONLY.Key;
        }
        #endregion

        #region ConTrunkTypeIIObtainFailsoftIsEnabledAndApplicable
        [HostNodeAttribute("Applicable", "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")]
        [HostNodeAttribute("Applicable", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")]
        [HostNodeAttribute("Editable", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")]
        [HostNodeAttribute("Applicable", "TrkPerTalkgroupTGSecondaryFailsoft_A19989")]
        [ProductCPVersionAttribute(Product = ProductFamily.VHT)]        
        public static bool ConTrkTypeIIObtFsIsEnabledAndApplicable(INode self)
        {
            // A single talkgroup failsoft flag decides three things: applicability of both primary
            // frequencies, applicability of the secondary-failsoft flag, and editability of the Tx
            // frequency.
            IBoolField TrkPerTalkgroupFailsoft = self.GetSibling("TrkPerTalkgroupTalkgroupFailsoft_A8005") as IBoolField;

            return TrkPerTalkgroupFailsoft.Value;
        }
        #endregion

        #region ConSecOpCryptoIsHardwareAndTGEIIsNotClearOrSecOpCryptoIsAdpAndTGIsNotClearAndSignalIsASTRO25
        [HostNodeAttribute("Applicable", "TrkPerTalkgroupKeySelect_A8365")]
        [ProductCPVersionAttribute(Product = ProductFamily.VHT)]
        public static bool ConSecOpHwAndTGNotClearOrSecOpAdpAndTGNotClearAndASTRO25(INode self)
        {
            IListField TrkPerTalkgroupSecureClearStrapping = self.GetSibling("TrkPerTalkgroupSecureClearStrapping_A9095") as IListField;
            // Only the strapping is read, and the result is true for every value except the
            // ID_CLEAR key.
            return TrkPerTalkgroupSecureClearStrapping.Value != CommonTrkPerTalkgroupSecureClearStrapping_A9095_Lov.ID_CLEAR.Key;
        }
        #endregion

        #region ConSecondaryFsRxFs
        [HostNodeAttribute("Applicable", "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")]
        [HostNodeAttribute("Applicable", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")]
        [ProductCPVersionAttribute(Product = ProductFamily.VHT)] 
        public static bool ConTG2ndFsEnAndTkGrpFsEnAndFsTypeTkGrp(INode self)
        {
            IBoolField TKGrpFsEn = self.GetSibling("TrkPerTalkgroupTalkgroupFailsoft_A8005") as IBoolField;
            IBoolField TG2ndFsEn = self.GetSibling("TrkPerTalkgroupTGSecondaryFailsoft_A19989") as IBoolField;

            // Both flags must be on. If talkgroup failsoft is on but secondary failsoft is off,
            // the secondary frequencies are not applicable.
            return TKGrpFsEn.Value && TG2ndFsEn.Value;
        }
        #endregion
        #region ConTgStrpIsClrAndTxVSigTypNotAngOrBndWdhNot125
        [HostNodeAttribute("Valid_ItemValue", "TrkPerTalkgroupSecureClearStrapping_A9095")]
        public static bool ConTgStrpIsClrAndTxVSigTypNotAngOrBndWdhNot125(INode self, string itemValue)
        {
            // The strapping value being checked arrives as itemValue rather than being read from
            // self, while bandwidth comes from the fixed-network-equipment record and voice signal
            // type from a sibling.
            IListField BndWdh = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").GetField("TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654") as IListField;
            IListField TxVSigTyp = self.GetSibling("TrkPerTalkgroupTxVoiceSignalType_A9575") as IListField;

            // The value is rejected only when all three conditions hold: strapping is not clear,
            // Tx voice signal is ID_ANALOG, and bandwidth is ID_P_125KHZ. A clear strapping always
            // passes.
            if (itemValue != CommonTrkPerTalkgroupSecureClearStrapping_A9095_Lov.ID_CLEAR.Key &&
                TxVSigTyp.Value == CommonTrkPerTalkgroupTxVoiceSignalType_A9575_Lov.ID_ANALOG.Key &&
                BndWdh.Value == CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key)
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_TG_SCRAMBLING_NOT_SET_WHEN_3_3_SIG_TY_AND_125KHZ_ERROR);
                return false;
            }
            return true;
        }
        #endregion
        #region ConTlkgrpValid
        [HostNodeAttribute("Valid", "TrkPerTalkgroupTalkgroup_A9274")]
        public static bool ConTlkgrpValid(INode self)
        {
            IListField currentBand = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            IIntegerField TkgrpValue = self as IIntegerField;
            // The ID_P_700800MHZ band removes 508 through 511 from the range 1 through 4094. For
            // example, 507 and 512 pass while 510 fails.
            if (currentBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                if ((TkgrpValue.Value > 0 && TkgrpValue.Value <= 507) || (TkgrpValue.Value > 511 && TkgrpValue.Value <= 4094))
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PERTG_ERROR700_900);
                    return false;
                }
            }
            else
            {
                // Every other band accepts the whole range 1 through 4094, so 0 and 4095 fail with
                // a different error code from the one used for the band above.
                if (TkgrpValue.Value > 0 && TkgrpValue.Value <= 4094)
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PERTG_ERROR_VALID);
                    return false;
                }
            }
        }
        #endregion

        #region conTGSecondaryFailsoftTxFreqApplicabilityEditbl_Internal
        [HostNodeAttribute("Editable", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")]
        [ProductCPVersionAttribute(Product = ProductFamily.VHT)]
        
        /// <summary>
        /// “TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz” is applicable and editable only if 
        /// “TrkPerTalkgroupFailsoftEnable” and “TrkPerTalkgroupTGSecondaryFailsoftEnable” is enabled.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool conTGSecondaryFailsoftTxFreqApplicabilityEditbl_Internal(INode self)
        {
            // Uses the same two-flag test as the secondary applicability rule, here as the
            // Editable rule for the secondary Tx frequency.
            IBoolField TKGrpFsEn = self.GetSibling("TrkPerTalkgroupTalkgroupFailsoft_A8005") as IBoolField;
            IBoolField TG2ndFsEn = self.GetSibling("TrkPerTalkgroupTGSecondaryFailsoft_A19989") as IBoolField;

            return TKGrpFsEn.Value && TG2ndFsEn.Value;
        }
        #endregion

        #region conTrkPerTxIsTypeIINot900MDigital
        [HostNodeAttribute("Valid_ItemValue", "TrkPerTalkgroupTxVoiceSignalType_A9575")]
        [ProductCPVersionAttribute(Version = "14.00.00")]
        /// <summary>
         /// The item's value cannot be Digital if the base type's frequency band is 900M.
         /// </summary>
         /// <param name="self"></param>
        public static bool ConTrkPerTxIsTypeIINot900MDigital(INode self, string value)
        {
            IListField TrkSysGeneralTypeIIFrequencyBand_A12491 = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            // flag1 is false only when the value is the ID_DIGITAL key and the band is
            // ID_P_900MHZ. These keys come from the ASTRO constants, not the Common ones used
            // elsewhere.
            var flag1 = !(value == ASTRO.RadioFeatures.Consts.TrkPerTalkgroupTxVoiceSignalType_A9575_Lov.ID_DIGITAL.Key 
                        && TrkSysGeneralTypeIIFrequencyBand_A12491.Value == ASTRO.RadioFeatures.Consts.TrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key);
            // The error code is sent only on rejection, and flag1 is returned either way.
            if (!flag1)
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PERTG_CHEERROR8089);
            }
            return flag1;
        }
        #endregion

        #region conTalkgroupNameCannotEmpty
        [HostNodeAttribute("PreCheck4SetValue", "TrkSysGeneralKeyofTrunkingTalkgroup_A20742")]
        public static bool conTalkgroupNameCannotEmpty(INode self, string value)
        {
            // Trimming makes whitespace-only input count as empty, so "  " is rejected. No error
            // code is sent, only false.
            if (string.IsNullOrEmpty(value.Trim()))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
