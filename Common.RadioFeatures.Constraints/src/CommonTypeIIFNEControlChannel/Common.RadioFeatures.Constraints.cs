/*
 * Holds record-level constraint callbacks for trunking control-channel records. Each one is tied
 * by its HostNode attribute to a rule kind (Applicable, Editable, Valid, MaxNum,
 * PassiveValueSetter) and a target field or recset, and its ReferSet attributes name the data it
 * reads. The Rx and Tx validity checks each come in two variants under different version
 * attributes. All four convert the field value to an integer, accept at once when the radio-wide
 * Open Frequency flag is set, reject frequencies outside enabled bands, and then apply rules
 * chosen by the Type II frequency band list in the parent record. Every false return in these
 * checks first raises FREQUENCY_IS_INVALID on the node. The other members gate the Rx and Tx
 * fields on option flags, cap the record count by coverage type, and fill Tx from Rx through a
 * shared utility.
 */
using System;
using Pritatro.Common;
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using ASTRO.RadioFeatures.Constraints.Utility;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNEControlChannel
{
    /// <summary>
    /// Every method is static and receives the node under evaluation as self; the class keeps no
    /// state, so each call reads the codeplug afresh.
    /// </summary>
    [ConstraintSettingClass("CommonTypeIIFNEControlChannel", ConstraintLevel.RecordLevel)]
    public class CommonTypeIIFNEControlChannel_External
   {
        /// <summary>
        /// Makes the control-channel Rx field applicable only when at least one of the two boolean
        /// flags on the VirtualRadioOptions record is set. Both flags are read on every call, and
        /// the record is dereferenced without a null check.
        /// </summary>
        [HostNode("Applicable", "TrkSysControlChannelsRxFrequencyMHz_A9018")]
        [ReferSet("VirtualRadioOptions")]
        [ProductCPVersion(Product = ProductFamily.Common)]
        public static bool ConIsSmartZoneOrSmartNet(INode self)
        {
            bool returnValue = false;

            IRecord virtualRadioRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            if (((IBoolField)virtualRadioRecord.GetChild("RadInfoLabtoolH38G51Smartzone_A8185")).Value ||
                ((IBoolField)virtualRadioRecord.GetChild("RadInfoLabtoolH37G50Smartnet_A8184")).Value)
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Validates the control-channel Rx frequency and returns true on the first rule that
        /// matches. The Open Frequency check comes before the band-enabled check, so an open radio
        /// accepts any value and raises no error. This variant carries the "-14.00.00" version
        /// attribute.
        /// </summary>
        [HostNode("Valid", "TrkSysControlChannelsRxFrequencyMHz_A9018")]
        [ReferSet("RadioWide")]
        [ReferSet("RxFrequencySplit")]
        [ReferSet("CommonTypeIIFNEOBTChanAssign")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool conControlChannelRxFreqValidity(INode self)
        {
            // The band choice lives on the record that owns this control-channel recset, and the
            // OBT channel-assignment recset is a sibling child of that same record.
            IListField choice = (self.RecSet.Parent as IRecord).GetChild("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            IRecSet obtRecSet = self.RecSet.Parent.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;
            // Every bound compared below passes through the same FrequencyConvertBack(…, 1) * 5
            // conversion, so all comparisons and modulo tests work in one integer unit. Converting
            // only some of the values would make the comparisons meaningless.
            int rxFreq = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1) * 5;

            // Index 0 requires the top-level RadioWide recset to hold at least one record.
            IRecord wideRecord = self.GetRecSetOfTopLevel("RadioWide")[0];
            //check "Open Frequency" 
            if (((IBoolField)wideRecord.GetChild("RadInfoFrequencyRangesOpenFrequency_A22699")).Value)
            {
                // Returns without sending any error, so an earlier invalid state is not
                // re-reported here.
                return true;
            }

            IRecord virtualRadioOption = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            IRecSet valueChangeRecSet = wideRecord.GetChild("RxFrequencySplit") as IRecSet;

            //check frequency band is enabled
            if (!ConstraintUtility.IsRxFrequencyBandEnabled(rxFreq, virtualRadioOption, wideRecord, valueChangeRecSet))
            {
                // A disabled band fails the value whatever the Type II band choice is, and none of
                // the band-specific rules below are tried.
                self.SendInvalidError(CPSErrorCodes.FREQUENCY_IS_INVALID);
                return false;
            }

            // For 700/800, each RxFrequencySplit record is scanned. 700M splits accept only values
            // strictly between start and end that are multiples of 6250. 800M splits include the
            // start, exclude the end, and need multiples of 12500. With converted bounds 100000
            // and 200000, the value 106250 passes the 700M rule (17 × 6250) but fails 800M (8.5 ×
            // 12500). The value 100000 fails 700M because the bound is strict, but passes 800M (8
            // × 12500).
            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                foreach (IRecord record in valueChangeRecSet)
                {
                    if (((IListField)record.GetChild("RadWideLabtoolRxBandSplitName_A24797")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key)
                    {
                        // The multiple test is on the absolute value, not on the offset from the
                        // split start as in the VHF/UHF branch.
                        if (rxFreq > ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, 1) * 5
                            && rxFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, 1) * 5
                            && (rxFreq % 6250) == 0)
                        {
                            return true;
                        }
                    }
                    if (((IListField)record.GetChild("RadWideLabtoolRxBandSplitName_A24797")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key)
                    {
                        if (rxFreq >= ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, 1) * 5
                            && rxFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, 1) * 5
                            && (rxFreq % 12500) == 0)
                        {
                            return true;
                        }
                    }
                }
            }

            // The 900 band looks only at 900M splits: both ends exclusive, and the value must be a
            // multiple of 12500.
            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                foreach (IRecord record in valueChangeRecSet)
                {
                    if (((IListField)record.GetChild("RadWideLabtoolRxBandSplitName_A24797")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key)
                    {
                        if (rxFreq > ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, 1) * 5
                            && rxFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, 1) * 5
                            && (rxFreq % 12500) == 0)
                        {
                            return true;
                        }
                    }
                }
            }

            // VHF, UHF1 and UHF2 take their rules from the OBT channel-assignment records instead
            // of the radio-wide splits. A record matches when it is Rx-enabled, start <= rx <= end
            // (both inclusive), and (rx − start) is a whole number of spacings. Example: start
            // 400000 with spacing 12500 accepts 425000 (offset 25000, 2 steps) and rejects 431250
            // (offset 31250).
            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key
                || choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key
                || choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                foreach (IRecord record in obtRecSet)
                {
                    IListField rxSpacingChoice = (IListField)record.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004");
                    // The list's current string is mapped back to its CP integer and scaled by 5,
                    // the same factor the frequencies use, so the spacing and the offset share
                    // units.
                    int rxSpacing = rxSpacingChoice.ValueChoiceMap.FindCPValueByStringValue(rxSpacingChoice.Value) * 5;
                    // A record whose Rx enable flag is false is skipped even when the value lies
                    // in its range.
                    if (((IBoolField)record.GetChild("TrkSysOBTChannelAssignmentListRxEnable_A9001")).Value
                        && rxFreq >= ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")).Value, 1) * 5
                        && rxFreq <= ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012")).Value, 1) * 5
                        && (rxFreq - (ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")).Value, 1) * 5)) % rxSpacing == 0)
                    {
                        return true;
                    }
                }
            }

            // Reached when the band choice matches none of the branches, or when no split or
            // assignment record accepted the value.
            self.SendInvalidError(CPSErrorCodes.FREQUENCY_IS_INVALID);
            return false;
        }

        /// <summary>
        /// Same flow as conControlChannelRxFreqValidity, under the "14.00.00" version attribute. It
        /// adds the VirtualRadioModel record to the band-enabled check and makes 700 MHz acceptance
        /// depend on Is7800MHzUsedinCodeplug, with both the 700M and 700M_1 splits eligible.
        /// </summary>
        [HostNode("Valid", "TrkSysControlChannelsRxFrequencyMHz_A9018")]
        [ReferSet("RadioWide")]
        [ReferSet("RxFrequencySplit")]
        [ReferSet("CommonTypeIIFNEOBTChanAssign")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conControlChannelRxFreqValidity_7155(INode self)
        {
            IListField choice = (self.RecSet.Parent as IRecord).GetChild("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            IRecSet obtRecSet = self.RecSet.Parent.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;
            int rxFreq = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1) * 5;

            IRecord wideRecord = self.GetRecSetOfTopLevel("RadioWide")[0];
            //check "Open Frequency" 
            if (((IBoolField)wideRecord.GetChild("RadInfoFrequencyRangesOpenFrequency_A22699")).Value)
            {
                return true;
            }

            IRecord virtualRadioOption = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            IRecord virtualRadioModel = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            IRecSet valueChangeRecSet = wideRecord.GetChild("RxFrequencySplit") as IRecSet;

            //check frequency band is enabled
            if (!ConstraintUtility.IsRxFrequencyBandEnabled(rxFreq, virtualRadioOption, wideRecord, valueChangeRecSet, virtualRadioModel))
            {
                self.SendInvalidError(CPSErrorCodes.FREQUENCY_IS_INVALID);
                return false;
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                // Computed once before the loop because it depends only on self, not on the split
                // record. When it is false, no 700M or 700M_1 split can validate, and only 800M
                // splits remain.
                bool is7800Enabled = Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.Is7800MHzUsedinCodeplug(self);
                foreach (IRecord record in valueChangeRecSet)
                {
                    if (is7800Enabled)
                    {
                        string bandSplitName = ((IListField)record.GetChild("RadWideLabtoolRxBandSplitName_A24797")).Value;
                        if (bandSplitName == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key ||
                              bandSplitName == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M_1.Key)
                        {
                            if (rxFreq > ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, 1) * 5
                                && rxFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, 1) * 5
                                && (rxFreq % 6250) == 0)
                            {
                                return true;
                            }
                        }
                    }

                    // The 800M test runs for every split record, whatever the 700 flag says.
                    if (((IListField)record.GetChild("RadWideLabtoolRxBandSplitName_A24797")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key)
                    {
                        if (rxFreq >= ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, 1) * 5
                            && rxFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, 1) * 5
                            && (rxFreq % 12500) == 0)
                        {
                            return true;
                        }
                    }
                }
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                foreach (IRecord record in valueChangeRecSet)
                {
                    if (((IListField)record.GetChild("RadWideLabtoolRxBandSplitName_A24797")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key)
                    {
                        if (rxFreq > ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, 1) * 5
                            && rxFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, 1) * 5
                            && (rxFreq % 12500) == 0)
                        {
                            return true;
                        }
                    }
                }
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key
                || choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key
                || choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                foreach (IRecord record in obtRecSet)
                {
                    IListField rxSpacingChoice = (IListField)record.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004");
                    int rxSpacing = rxSpacingChoice.ValueChoiceMap.FindCPValueByStringValue(rxSpacingChoice.Value) * 5;
                    if (((IBoolField)record.GetChild("TrkSysOBTChannelAssignmentListRxEnable_A9001")).Value
                        && rxFreq >= ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")).Value, 1) * 5
                        && rxFreq <= ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012")).Value, 1) * 5
                        && (rxFreq - (ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetChild("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")).Value, 1) * 5)) % rxSpacing == 0)
                    {
                        return true;
                    }
                }
            }

            self.SendInvalidError(CPSErrorCodes.FREQUENCY_IS_INVALID);
            return false;
        }

        /// <summary>
        /// Governs both applicability and editability of the Tx field. It returns false for the
        /// 700/800 and 900 bands. For the other bands it returns true when the VirtualRadioOptions
        /// record is absent, or when either of the same two flags used by ConIsSmartZoneOrSmartNet
        /// is set.
        /// </summary>
        [HostNode("Applicable", "TrkSysControlChannelsTxFrequencyMHz_A9535")]
        [HostNode("Editable", "TrkSysControlChannelsTxFrequencyMHz_A9535")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("RadioWide", Optional = true)]
        [ReferSet("RxFrequencySplit", Optional = true)]
        [ProductCPVersion(Product = ProductFamily.Common)]
        public static bool conCCTxFreqApplicability(INode self)
        {
            bool returnValue = false;
            // The band choice is found through the intra-top-set CommonTypeIIFixedNetworkEquipment
            // record, not through RecSet.Parent as in the validity checks.
            var choice = (self as INodePath).GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;

            if ((choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
                || (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key))
            {
                returnValue = false;
            }
            else
            {
                IRecord virtualRadioRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");

                // VirtualRadioOptions is declared optional here, so a missing record is treated as
                // applicable rather than dereferenced.
                if(virtualRadioRecord == null)
                {
                    returnValue = true;
                }
                else if (((IBoolField)virtualRadioRecord.GetChild("RadInfoLabtoolH38G51Smartzone_A8185")).Value ||
                    ((IBoolField)virtualRadioRecord.GetChild("RadInfoLabtoolH37G50Smartnet_A8184")).Value)
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Validates the Tx frequency, partly against the sibling Rx value. 700M_2 splits need the
        /// value strictly inside the split and tx == rx + 30000000. 800M_1 splits need start &lt;=
        /// tx &lt; end and tx == rx − 45000000. The 900 band needs only tx == rx − 39000000. VHF
        /// and UHF use the OBT Tx ranges and spacing without looking at Rx. This variant carries
        /// the "-14.00.00" version attribute.
        /// </summary>
        [HostNode("Valid", "TrkSysControlChannelsTxFrequencyMHz_A9535")]
        [ReferSet("RadioWide")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("CommonTypeIIFNEOBTChanAssign")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool conControlChannelTxFreqValidity(INode self)
        {
            // The record that owns the control-channel recset supplies both the band choice and
            // the path to the OBT channel-assignment recset.
            IRecord obtRecord = self.RecSet.Parent as IRecord;
            IListField choice = obtRecord.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            IDecimalField rxFreqField = (self.GetSibling("TrkSysControlChannelsRxFrequencyMHz_A9018") as IDecimalField);
            IRecSet equipmentRecSet = obtRecord.GetRecSetByAbsOrRelPath("CommonTypeIIFNEOBTChanAssign");             
            int txFreq = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1) * 5;
            // Rx is converted with the same formula as Tx, so the fixed offsets below compare like
            // units. For example, rxFreq 500000000 requires txFreq 455000000 in an 800M_1 split.
            int rxFreq = ConstraintUtility.FrequencyConvertBack(rxFreqField.Value, 1) * 5;

            IRecord wideRecord = self.GetRecSetOfTopLevel("RadioWide")[0];
             //check "Open Frequency" 
             if (((IBoolField)wideRecord.GetField("RadInfoFrequencyRangesOpenFrequency_A22699")).Value)
             {
                 return true;
             }

            IRecord virtualRadioOption = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");     
            IRecSet valueChangeRecSet = wideRecord.GetChild("TxFrequencySplit") as IRecSet;

            //check frequency band is enabled
            if (!ConstraintUtility.IsTxFrequencyBandEnabled(txFreq, virtualRadioOption, wideRecord, valueChangeRecSet))
            {
                // As in the Rx check, a disabled band rejects the value before any offset rule is
                // tried.
                self.SendInvalidError(CPSErrorCodes.FREQUENCY_IS_INVALID);
                return false;
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                foreach (IRecord record in valueChangeRecSet)
                {
                    if (((IListField)record.GetField("RadWideLabtoolTxBandSplitName_A24799")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolTxBandSplitName_A24799_Lov.ID_P_700M_2.Key)
                    {
                        if (txFreq > ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("RadWideLabtoolTxStartFrequencySplit_A9571")).Value, 1) * 5
                            && txFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("RadWideLabtoolTxEndFrequencySplit_A9532")).Value, 1) * 5
                            && txFreq == (rxFreq + 30000000))
                        {
                            return true;
                        }
                    }
                    if (((IListField)record.GetField("RadWideLabtoolTxBandSplitName_A24799")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolTxBandSplitName_A24799_Lov.ID_P_800M_1.Key)
                    {
                        if (txFreq >= ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("RadWideLabtoolTxStartFrequencySplit_A9571")).Value, 1) * 5
                            && txFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("RadWideLabtoolTxEndFrequencySplit_A9532")).Value, 1) * 5
                            && txFreq == (rxFreq - 45000000))
                        {
                            return true;
                        }
                    }
                }
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                // No split range is checked for 900. Once the band-enabled check has passed, only
                // the fixed offset from Rx decides the result.
                if (txFreq == (rxFreq - 39000000))
                {
                    return true;
                }
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key
                || choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key
                || choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                foreach (IRecord record in equipmentRecSet)
                {
                    // Each record's Tx bounds are converted once per iteration and reused for both
                    // the range test and the offset test.
                    int txStartFreq = ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568")).Value, 1) * 5;
                    int txEndFreq = ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529")).Value, 1) * 5;
                    IListField txSpacingChoice = (IListField)record.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520");
                    int txSpacing = txSpacingChoice.ValueChoiceMap.FindCPValueByStringValue(txSpacingChoice.Value) * 5;
                    // The Tx enable flag, an inclusive range and a whole number of spacings from
                    // the record's start must all hold. Example: start 150000 with spacing 7500
                    // accepts 165000 (2 steps) and rejects 168750.
                    if (((IBoolField)record.GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517")).Value
                        && txFreq >= txStartFreq && txFreq <= txEndFreq 
                        && (txFreq - txStartFreq) % txSpacing == 0)
                    {
                        return true;
                    }
                }
            }

            // Reached when no band branch applies or no rule matched.
            self.SendInvalidError(CPSErrorCodes.FREQUENCY_IS_INVALID);
            return false;
        }

        /// <summary>
        /// Same rules as conControlChannelTxFreqValidity, under the "14.00.00" version attribute.
        /// The only difference is that the VirtualRadioModel record is also passed to the
        /// band-enabled check; the band branches are identical.
        /// </summary>
        [HostNode("Valid", "TrkSysControlChannelsTxFrequencyMHz_A9535")]
        [ReferSet("RadioWide")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("CommonTypeIIFNEOBTChanAssign")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conControlChannelTxFreqValidity_7155(INode self)
        {
            IRecord obtRecord = self.RecSet.Parent as IRecord;
            IListField choice = obtRecord.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            IDecimalField rxFreqField = (self.GetSibling("TrkSysControlChannelsRxFrequencyMHz_A9018") as IDecimalField);
            IRecSet equipmentRecSet = obtRecord.GetRecSetByAbsOrRelPath("CommonTypeIIFNEOBTChanAssign");
            int txFreq = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1) * 5;
            int rxFreq = ConstraintUtility.FrequencyConvertBack(rxFreqField.Value, 1) * 5;

            IRecord wideRecord = self.GetRecSetOfTopLevel("RadioWide")[0];
            //check "Open Frequency" 
            if (((IBoolField)wideRecord.GetField("RadInfoFrequencyRangesOpenFrequency_A22699")).Value)
            {
                return true;
            }

            IRecord virtualRadioOption = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            IRecSet valueChangeRecSet = wideRecord.GetChild("TxFrequencySplit") as IRecSet;
            // This record is read only to feed the band-enabled check.
            IRecord virtualRadioModel = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");

            //check frequency band is enabled
            if (!ConstraintUtility.IsTxFrequencyBandEnabled(txFreq, virtualRadioOption, wideRecord, valueChangeRecSet, virtualRadioModel))
            {
                self.SendInvalidError(CPSErrorCodes.FREQUENCY_IS_INVALID);
                return false;
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                foreach (IRecord record in valueChangeRecSet)
                {
                    if (((IListField)record.GetField("RadWideLabtoolTxBandSplitName_A24799")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolTxBandSplitName_A24799_Lov.ID_P_700M_2.Key)
                    {
                        if (txFreq > ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("RadWideLabtoolTxStartFrequencySplit_A9571")).Value, 1) * 5
                            && txFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("RadWideLabtoolTxEndFrequencySplit_A9532")).Value, 1) * 5
                            && txFreq == (rxFreq + 30000000))
                        {
                            return true;
                        }
                    }
                    if (((IListField)record.GetField("RadWideLabtoolTxBandSplitName_A24799")).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolTxBandSplitName_A24799_Lov.ID_P_800M_1.Key)
                    {
                        if (txFreq >= ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("RadWideLabtoolTxStartFrequencySplit_A9571")).Value, 1) * 5
                            && txFreq < ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("RadWideLabtoolTxEndFrequencySplit_A9532")).Value, 1) * 5
                            && txFreq == (rxFreq - 45000000))
                        {
                            return true;
                        }
                    }
                }
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                if (txFreq == (rxFreq - 39000000))
                {
                    return true;
                }
            }

            if (choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key
                || choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key
                || choice.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                foreach (IRecord record in equipmentRecSet)
                {
                    int txStartFreq = ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568")).Value, 1) * 5;
                    int txEndFreq = ConstraintUtility.FrequencyConvertBack(((IDecimalField)record.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529")).Value, 1) * 5;
                    IListField txSpacingChoice = (IListField)record.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520");
                    int txSpacing = txSpacingChoice.ValueChoiceMap.FindCPValueByStringValue(txSpacingChoice.Value) * 5;
                    if (((IBoolField)record.GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517")).Value
                        && txFreq >= txStartFreq && txFreq <= txEndFreq
                        && (txFreq - txStartFreq) % txSpacing == 0)
                    {
                        return true;
                    }
                }
            }

            self.SendInvalidError(CPSErrorCodes.FREQUENCY_IS_INVALID);
            return false;
        }

        /// <summary>
        /// Sets the maximum number of control-channel records from the coverage type on the owning
        /// record. The first coverage key checked caps the recset at 8 and the second at 128. Any
        /// other value falls back to the recset's MaxNumOriginal.
        /// </summary>
        [HostNode("MaxNum", "RecSet")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Product = ProductFamily.Hermes)]
        public static int CommonTypeIIFNEControlChannel_MaxMum(INode self)
        {
            // self is the recset, so its Parent is the record that holds the coverage type field.
            IListField coverageType = ((self.Parent) as INodePath).GetField("TrkSysGeneralCoverageType_A7782") as IListField;
            IRecSet recSet = (self as IRecSet);

            if (coverageType.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralCoverageType_A7782_Lov.SMARTNET.Key)
            {
                return 8;
            }
            if (coverageType.Value == Common.RadioFeatures.Consts.CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key)
            {
                return 128;
            }
            return recSet.MaxNumOriginal;
        }

        /// <summary>
        /// Passively fills the Tx field from the sibling Rx field through
        /// CheckTxFreqValueMatchRxFreqValue, using the RxFrequencySplit records of the first
        /// RadioWide record. The attribute sets Enforced=false.
        /// </summary>
        [HostNode("PassiveValueSetter", "TrkSysControlChannelsTxFrequencyMHz_A9535", Enforced=false)]
        [ReferSet("RadioWide")]
        [ReferSet("RxFrequencySplit")]
        [ProductCPVersion(Product = ProductFamily.Astro)]
        public static void conSetValueTxFrequency(INode self)
        {
            string version = self.Document.CodeplugVersion;
            decimal txFreq = -1;
            bool result = false;
            IRecSet valueChangeRecSet = ((self as INodePath).GetRecSetOfTopLevel("RadioWide")[0] as INodePath).GetRecSetFromSelf("RxFrequencySplit");
            IDecimalField rxField = self.GetSibling("TrkSysControlChannelsRxFrequencyMHz_A9018") as IDecimalField;
            // Codeplugs that compare below "R15.00.00" pass false to the helper; all others pass
            // true.
            if (GlobalUtility.CompareVersion(version, "R15.00.00") < 0)
            {
                result = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(valueChangeRecSet, rxField, false, out txFreq);
            }
            else
            {
                result = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(valueChangeRecSet, rxField, true, out txFreq);
            }
            
            // The Tx value is written only when the helper reports success; otherwise the existing
            // Tx value is left as it is.
            if (result)
            {
                (self as IDecimalField).Value = txFreq;
            }
        }
    }
}
