/*
 * Validates, enables and fills the per-talkgroup failsoft Rx and Tx frequency fields, and decides
 * when several related fields apply. Paired Rx and Tx validators are registered on the same host
 * nodes with different ProductCPVersion versions. The _7155 variants also pass the
 * VirtualRadioModel record and accept an extra 700 MHz split name. Rx validation first checks that
 * the radio's Rx band is enabled. It then checks the value against the RadioWide Rx split table
 * for 700/800 and 900 systems, or against the enabled Rx rows of the OBT channel assignment list
 * for UHF and VHF systems. Tx validation goes to CommonTypeIIConstraintUtility with the matching
 * Rx sibling. The passive setters copy a matched Rx-derived frequency into the Tx field.
 */
using System;
using BL.Core.Interface;
using BL.Utility;

using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

using Common.RadioFeatures.Constraints.Utility;
using Common.RadioFeatures.Consts;
using ASTRO.RadioFeatures.Consts;
using ASTRO.RadioFeatures.Constraints.Utility;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNETalkgroup
{
    /// <summary>
    /// Registered at GlobalTrunked level. The fixed network equipment record is reached from the
    /// field through GetIntraTopSetRecord and may be absent.
    /// </summary>
    [ConstraintSettingClass("CommonTypeIIFNETalkgroup", ConstraintLevel.GlobalTrunked)]
    public static class CommonTypeIIFNETalkgroup_External
    {

        /*****
        * It is a valid value range check ( AB00229969)
        ****/

        [HostNode("Valid", "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")]
        [HostNode("Valid", "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")]
        [ReferSet("RxFrequencySplit")]
        [ReferSet("RadioWide")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool conTGFailsoftRxFreqIsValid(INode self)
        {
            // Only the first RadioWide record is read. When its open-frequency flag is set, every
            // Rx failsoft value is accepted with no band or grid check.
            IRecord radioWideRec = self.GetRecSetOfTopLevel("RadioWide")[0];

            if ((radioWideRec.GetField("RadInfoFrequencyRangesOpenFrequency_A22699") as IBoolField).Value)
            {
                return true;
            }

            IRecSet rxFreqSplitRecSet = radioWideRec.GetChild("RxFrequencySplit") as IRecSet;

            // The converted integer is multiplied by 5. Every bound and grid compared with
            // rxFreqMHz below is scaled the same way, so the comparisons stay consistent. Example:
            // a converted value of 1250 becomes 6250.
            int rxFreqMHz = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, decimals: 1) * 5;

            // The VirtualRadioOptions record is declared as an optional referred set. It is passed
            // to the band-enable check as returned.
            IRecord virtualRadioOptionsRec = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            
            // A value outside the radio's enabled Rx bands sends the Invalid_Value error for the
            // field being validated. This keeps it apart from the FreqOutOfRange error sent at the
            // end.
            if (!ConstraintUtility.IsRxFrequencyBandEnabled(rxFreqMHz, virtualRadioOptionsRec, radioWideRec, rxFreqSplitRecSet))
            {
                if (self.Name == "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")
                {
                    self.SendInvalidError(CPSErrorCodes.TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001_RECOMMEND_Const_Invalid_Value_ID);
                }
                if (self.Name == "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")
                {
                    self.SendInvalidError(CPSErrorCodes.TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900_RECOMMEND_Const_Invalid_Value_ID);
                }
                return false;
            }

            #region Check Frequency band

            IRecord commonTypeIIFixedNetworkEquipmentRec = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment");
            // Without a Type II fixed network equipment record there is no system band to test, so
            // the value is accepted after the band-enable check.
            if (commonTypeIIFixedNetworkEquipmentRec == null)
            {
                return true;
            }
            IListField commonTrkSysGeneralTypeIIFrequencyBandField = commonTypeIIFixedNetworkEquipmentRec.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            // For a 700/800 MHz system, the first split that contains the value on its grid
            // accepts it. A value that fits no split falls through to the out-of-range error.
            if (commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                foreach (IRecord rxFreqSplitRec in rxFreqSplitRecSet)
                {
                    // For the 700M split both bounds are exclusive and the value must be a
                    // multiple of 6250. Example: a scaled value of 6250 passes the grid test,
                    // while 9375 fails it.
                    if (((IListField)rxFreqSplitRec.GetField("RadWideLabtoolRxBandSplitName_A24797")).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key
                        && rxFreqMHz
                        > ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, decimals: 1) * 5
                        && rxFreqMHz < ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, decimals: 1) * 5
                        && rxFreqMHz % 6250 == 0)
                    {
                        return true;
                    }
                    // For the 800M split the start bound is inclusive and the end exclusive, on a
                    // 12500 grid. A value equal to the split start is accepted here, unlike the
                    // 700M case.
                    if (((IListField)rxFreqSplitRec.GetField("RadWideLabtoolRxBandSplitName_A24797")).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key
                        && rxFreqMHz
                        >= ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, decimals: 1) * 5
                        && rxFreqMHz < ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, decimals: 1) * 5
                        && rxFreqMHz % 12500 == 0)
                    {
                        return true;
                    }
                }
            }
            // For a 900 MHz system, only a 900M split with both bounds exclusive and a 12500 grid
            // accepts the value.
            if (commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                foreach (IRecord rxFreqSplitRec in rxFreqSplitRecSet)
                {
                    if (((IListField)rxFreqSplitRec.GetField("RadWideLabtoolRxBandSplitName_A24797")).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key
                        && rxFreqMHz
                        > ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, decimals: 1) * 5
                        && rxFreqMHz < ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, decimals: 1) * 5
                        && rxFreqMHz % 12500 == 0)
                    {
                        return true;
                    }
                }
            }
            // For UHF1, UHF2 and VHF systems the value must fall on a channel of an enabled Rx row
            // of the OBT channel assignment list, not on the RadioWide split table.
            if (commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key
                || commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key
                || commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key
                )
            {
                IRecSet OBTAssignRecs = commonTypeIIFixedNetworkEquipmentRec.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;
                foreach (IRecord obtAssignRec in OBTAssignRecs)
                {
                    IBoolField trkSysOBTChannelAssignmentListRxEnableField
                        = obtAssignRec.GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                    // The row's start and end are scaled by 5 like rxFreqMHz, so the range test
                    // compares like with like.
                    int rangeStart = ConstraintUtility.FrequencyConvertBack(
                        ((IDecimalField)obtAssignRec.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")).Value, decimals: 1) * 5;
                    int rangeEnd = ConstraintUtility.FrequencyConvertBack(
                        ((IDecimalField)obtAssignRec.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012")).Value, decimals: 1) * 5;
                    IListField trkSysOBTChannelAssignmentListRxSpacingKHzField
                        = obtAssignRec.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;
                    int spacing = trkSysOBTChannelAssignmentListRxSpacingKHzField.ValueChoiceMap.FindCPValueByStringValue(trkSysOBTChannelAssignmentListRxSpacingKHzField.Value);

                    // Both range bounds are inclusive. The spacing is also scaled by 5 to match.
                    // Example: a start of 1000 gives 5000, a spacing of 125 gives 625, and a value
                    // of 1250 gives 6250. The difference 1250 % 625 = 0, so the value is accepted.
                    if (trkSysOBTChannelAssignmentListRxEnableField.Value
                        && rxFreqMHz >= rangeStart
                        && rxFreqMHz <= rangeEnd
                        && (rxFreqMHz - rangeStart) % (spacing * 5) == 0
                        )
                    {
                        return true;
                    }
                }
            }

            #endregion

            // The value lies in an enabled band but matches no split or channel for the system
            // band. The out-of-range error for the field being validated is sent. Any other system
            // band value also ends here.
            if (self.Name == "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")
            {
                self.SendInvalidError(CPSErrorCodes.TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001_RECOMMEND_Const_FreqOutOfRange_ID);
            }
            if (self.Name == "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")
            {
                self.SendInvalidError(CPSErrorCodes.TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900_RECOMMEND_Const_FreqOutOfRange_ID);
            }

            return false;
        }

        /*****
        * It is a valid value range check ( AB00229969)
        ****/
        [HostNode("Valid", "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")]
        [HostNode("Valid", "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")]
        [ReferSet("RxFrequencySplit")]
        [ReferSet("RadioWide")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conTGFailsoftRxFreqIsValid_7155(INode self)
        {
            IRecord radioWideRec = self.GetRecSetOfTopLevel("RadioWide")[0];

            if ((radioWideRec.GetField("RadInfoFrequencyRangesOpenFrequency_A22699") as IBoolField).Value)
            {
                return true;
            }

            IRecSet rxFreqSplitRecSet = radioWideRec.GetChild("RxFrequencySplit") as IRecSet;

            int rxFreqMHz = ConstraintUtility.FrequencyConvertBack(
                (self as IDecimalField).Value, decimals: 1) * 5;

            IRecord virtualRadioOptionsRec = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
			
			// The model record is read the same way as the options record. It is passed as the
			// fifth argument of IsRxFrequencyBandEnabled.
			IRecord virtualRadioModelRec = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");

            if (!ConstraintUtility.IsRxFrequencyBandEnabled(rxFreqMHz, virtualRadioOptionsRec, radioWideRec, rxFreqSplitRecSet, virtualRadioModelRec))
            {
                if (self.Name == "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")
                {
                    self.SendInvalidError(CPSErrorCodes.TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001_RECOMMEND_Const_Invalid_Value_ID);
                }
                if (self.Name == "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")
                {
                    self.SendInvalidError(CPSErrorCodes.TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900_RECOMMEND_Const_Invalid_Value_ID);
                }
                return false;
            }

            #region Check Frequency band

            IRecord commonTypeIIFixedNetworkEquipmentRec = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment");
            if (commonTypeIIFixedNetworkEquipmentRec == null)
            {
                return true;
            }
            IListField commonTrkSysGeneralTypeIIFrequencyBandField = commonTypeIIFixedNetworkEquipmentRec.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            if (commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                foreach (IRecord rxFreqSplitRec in rxFreqSplitRecSet)
                {	
			        // The band name is read once and compared with both 700M keys. A 700M_1 split
			        // follows the same exclusive-bound, 6250-grid rule as 700M.
			        string paBandValue = ((IListField)rxFreqSplitRec.GetField("RadWideLabtoolRxBandSplitName_A24797")).Value;
					
                    if (paBandValue == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key
                        || paBandValue == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M_1.Key)
                    {
                        if (rxFreqMHz
                            > ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, decimals: 1) * 5
                            && rxFreqMHz < ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, decimals: 1) * 5
                            && rxFreqMHz % 6250 == 0)
                        {
                            return true;
                        }
                    }
                    // The 800M test is unchanged from the older variant: inclusive start,
                    // exclusive end and a 12500 grid.
                    if (((IListField)rxFreqSplitRec.GetField("RadWideLabtoolRxBandSplitName_A24797")).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key
                        && rxFreqMHz
                        >= ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, decimals: 1) * 5
                        && rxFreqMHz < ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, decimals: 1) * 5
                        && rxFreqMHz % 12500 == 0)
                    {
                        return true;
                    }
                }
            }
            if (commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                foreach (IRecord rxFreqSplitRec in rxFreqSplitRecSet)
                {
                    if (((IListField)rxFreqSplitRec.GetField("RadWideLabtoolRxBandSplitName_A24797")).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key
                        && rxFreqMHz
                        > ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, decimals: 1) * 5
                        && rxFreqMHz < ConstraintUtility.FrequencyConvertBack(((IDecimalField)rxFreqSplitRec.GetField("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, decimals: 1) * 5
                        && rxFreqMHz % 12500 == 0)
                    {
                        return true;
                    }
                }
            }
            if (commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key
                || commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key
                || commonTrkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key
                )
            {
                IRecSet OBTAssignRecs = commonTypeIIFixedNetworkEquipmentRec.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;
                // Every OBT row is tried. A disabled Rx row never accepts the value, even when the
                // frequency lies within its range.
                foreach (IRecord obtAssignRec in OBTAssignRecs)
                {
                    IBoolField trkSysOBTChannelAssignmentListRxEnableField
                        = obtAssignRec.GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                    int rangeStart = ConstraintUtility.FrequencyConvertBack(
                        ((IDecimalField)obtAssignRec.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")).Value, decimals: 1) * 5;
                    int rangeEnd = ConstraintUtility.FrequencyConvertBack(
                        ((IDecimalField)obtAssignRec.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012")).Value, decimals: 1) * 5;
                    IListField trkSysOBTChannelAssignmentListRxSpacingKHzField
                        = obtAssignRec.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;
                    int spacing = trkSysOBTChannelAssignmentListRxSpacingKHzField.ValueChoiceMap.FindCPValueByStringValue(trkSysOBTChannelAssignmentListRxSpacingKHzField.Value);

                    if (trkSysOBTChannelAssignmentListRxEnableField.Value
                        && rxFreqMHz >= rangeStart
                        && rxFreqMHz <= rangeEnd
                        && (rxFreqMHz - rangeStart) % (spacing * 5) == 0
                        )
                    {
                        return true;
                    }
                }
            }

            #endregion

            if (self.Name == "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")
            {
                self.SendInvalidError(CPSErrorCodes.TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001_RECOMMEND_Const_FreqOutOfRange_ID);
            }
            if (self.Name == "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")
            {
                self.SendInvalidError(CPSErrorCodes.TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900_RECOMMEND_Const_FreqOutOfRange_ID);
            }

            return false;
        }

        /*****
        * It is a valid value range check ( AB00229969)
        ****/

        [HostNode("Valid", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")]
        [ReferSet("RadioWide")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool conTGFailsoftTxFreqIsValid(INode self)
        {
            // The primary Tx field is validated against the primary Rx sibling. The shared utility
            // receives the FNE record, which may be null.
            IDecimalField sibling_Rx_TG = self.GetSibling("TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001") as IDecimalField;

            IRecord typeIIRec = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment");

            return CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid(self, sibling_Rx_TG, typeIIRec);
        }

        /*****
        * It is a valid value range check ( AB00229969)
        ****/

        [HostNode("Valid", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")]
        [ReferSet("RadioWide")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conTGFailsoftTxFreqIsValid_7155(INode self)
        {
            // Same inputs as conTGFailsoftTxFreqIsValid, but it calls the _7155 form of the
            // utility used under the newer ProductCPVersion.
            IDecimalField sibling_Rx_TG = self.GetSibling("TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001") as IDecimalField;

            IRecord typeIIRec = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment");

            return CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid_7155(self, sibling_Rx_TG, typeIIRec);
        }

        [HostNode("Applicable", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")]
        [HostNode("Editable", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")]
        [ReferSet("RadioWide")]
        [ReferSet("RxFrequencySplit")]
        [ProductCPVersion(Product = CommonDBConstants.ProductFamily.ASTRO25Plus)]
        public static bool conTGFailsoftTxFreqApplicability(INode self)
        {
            IDecimalField sibling_TGFailsoftRxFrequency = self.GetSibling("TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001") as IDecimalField;

            // The Rx sibling is scaled ×5 the same way as in the Rx validators. The split bounds
            // in BaseTGFailsoftTxFreqApplicability then compare on the same scale.
            int intFreqValue = ConstraintUtility.FrequencyConvertBack(sibling_TGFailsoftRxFrequency.Value, decimals: 1) * 5;

            // The result drives both Applicable and Editable. The Tx field turns off whenever the
            // primary Rx value lies inside a 700, 900 or 800 split.
            return BaseTGFailsoftTxFreqApplicability(self, intFreqValue);
        }

        /// <summary>
        /// Returns false as soon as any Rx split of the named bands contains the value, and true
        /// otherwise. An empty split table therefore leaves the Tx field applicable.
        /// </summary>
        public static bool BaseTGFailsoftTxFreqApplicability(INode self, int intFreqValue)
        {
            // Despite its name, txRecSet holds the RadioWide RxFrequencySplit records. The Tx
            // field's applicability depends on where the Rx frequency falls.
            IRecSet txRecSet = (self.GetRecSetOfTopLevel("RadioWide")[0].GetChild("RxFrequencySplit") as IRecSet);
            foreach (IRecord record in txRecSet)
            {

                string strBandType = ((IListField)record.GetField("RadWideLabtoolRxBandSplitName_A24797")).Value;
                int intStartFreq = ConstraintUtility.FrequencyConvertBack(
                    ((IDecimalField)record.GetField("RadWideLabtoolRxStartFrequencySplit_A9032")).Value, decimals: 1) * 5;
                int intEndFreq = ConstraintUtility.FrequencyConvertBack(
                    ((IDecimalField)record.GetField("RadWideLabtoolRxEndFrequencySplit_A9015")).Value, decimals: 1) * 5;

                // The 700M, 700M_1 and 900M splits use exclusive bounds, so a value exactly on a
                // split edge does not switch the Tx field off.
                if ((strBandType == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key
                    || strBandType == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M_1.Key
                    || strBandType == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key)
                    && intFreqValue > intStartFreq
                    && intFreqValue < intEndFreq
                    )
                {
                    return false;
                }
                // The 800M split includes its start and excludes its end, matching the bounds used
                // by the Rx validators.
                if (strBandType == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key
                    && intFreqValue >= intStartFreq
                    && intFreqValue < intEndFreq)
                {
                    return false;
                }
            }

            return true;
        }

        [HostNode("Applicable", "TrkPerTalkgroupKeySelect_A8365")]
        [HostNode("Applicable", "TrkPerTalkgroupSecureClearStrapping_A9095")]
        [ReferSet("SecureWide")]
        [ProductCPVersion(Product = CommonDBConstants.ProductFamily.ASTRO25Plus)]
        public static bool ConSecOpHwAndTGNotClearOrSecOpAdpAndTGNotClearAndASTRO25(INode self)
        {
            // Reads the general secure operation list from the first SecureWide record.
            IListField secWideGeneralSecureOperationField = self.GetRecSetOfTopLevel("SecureWide")[0].GetField("SecWideGeneralSecureOperation_A9067") as IListField;
            // Key select and secure/clear strapping apply only when secure operation is set to the
            // hardware choice. No talkgroup field is read.
            return secWideGeneralSecureOperationField.Value == SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Key;
        }

        /*****
        * It is a valid value range check ( AB00229969)
        ****/
        [HostNode("Valid", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")]
        [ReferSet("RadioWide")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool conTGFailsoftSecTxFreqIsValid(INode self)
        {
            // The secondary Tx field is validated against the secondary Rx sibling, not the
            // primary one.
            IDecimalField sibling_Rx_TG = self.GetSibling("TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900") as IDecimalField;

            IRecord typeIIRec = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment");

            return CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid(self, sibling_Rx_TG, typeIIRec);
        }

        /*****
        * It is a valid value range check ( AB00229969)
        ****/
        [HostNode("Valid", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")]
        [ReferSet("RadioWide")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conTGFailsoftSecTxFreqIsValid_7155(INode self)
        {
            // Secondary Tx counterpart of conTGFailsoftTxFreqIsValid_7155, using the secondary Rx
            // sibling.
            IDecimalField sibling_Rx_TG = self.GetSibling("TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900") as IDecimalField;

            IRecord typeIIRec = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment");

            return CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid_7155(self, sibling_Rx_TG, typeIIRec);
        }

        [HostNode("Applicable", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")]
        [HostNode("Editable", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")]
        [ReferSet("RadioWide")]
        [ReferSet("RxFrequencySplit")]
        [ProductCPVersion(Product = CommonDBConstants.ProductFamily.ASTRO25Plus)]
        public static bool conTGSecondaryFailsoftTxFreqApplicability(INode self)
        {
            IDecimalField sibling_TGSecFailsoftRxFrequency = self.GetSibling("TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900") as IDecimalField;

            // The secondary Rx value is scaled ×5 and goes through the same split test as the
            // primary Tx field.
            int intFreqValue = ConstraintUtility.FrequencyConvertBack(sibling_TGSecFailsoftRxFrequency.Value, decimals: 1) * 5;

            return BaseTGFailsoftTxFreqApplicability(self, intFreqValue);
        }

        [HostNode("PassiveValueSetter", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003", Enforced = false)]
        [ReferSet("RadioWide")]
        [ReferSet("RxFrequencySplit")]
        public static void conSetValueTGFailsoftTxFrequency(INode self)
        {
            // The codeplug version picks the boolean passed to CheckTxFreqValueMatchRxFreqValue.
            // Versions below R15.00.00 pass false, and later ones pass true.
            string codeplugVersion = self.Document.CodeplugVersion;
            // The -1 placeholder is written to the field only if the utility reports a match, and
            // by then it has set the out value.
            decimal dicRxFreq = -1;
            bool isMatch = false; ;

            IRecSet RxFrequencySplitRecSet = ((IRecord)self.GetRecSetOfTopLevel("RadioWide")[0]).GetRecSetFromSelf("RxFrequencySplit");
            IDecimalField siblingTGFailsoftRxFrequency = self.GetSibling("TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001") as IDecimalField;

            // CompareVersion returning a negative number means the document's codeplug version
            // sorts before R15.00.00.
            if (GlobalUtility.CompareVersion(codeplugVersion, "R15.00.00") < 0)
            {
                isMatch = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(RxFrequencySplitRecSet, siblingTGFailsoftRxFrequency, false, out dicRxFreq);
            }
            else
            {
                isMatch = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(RxFrequencySplitRecSet, siblingTGFailsoftRxFrequency, true, out dicRxFreq);
            }

            // When nothing matches, the Tx value is left unchanged. Registered with Enforced =
            // false, so the setter proposes a value rather than forcing one.
            if (isMatch)
            {
                (self as IDecimalField).Value = dicRxFreq;
            }
        }

        /// <summary>
        /// Secondary counterpart of conSetValueTGFailsoftTxFrequency. It reads the secondary Rx
        /// sibling and writes the secondary Tx field under the same version rule.
        /// </summary>
        [HostNode("PassiveValueSetter", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902", Enforced = false)]
        [ReferSet("RadioWide")]
        [ReferSet("RxFrequencySplit")]
        public static void conSetValueTGSecondaryFailsoftTxFrequency(INode self)
        {
            string codeplugVersion = self.Document.CodeplugVersion;
            decimal dicRxFreq = -1;
            bool isMatch = false; ;

            IRecSet RxFrequencySplitRecSet = ((IRecord)self.GetRecSetOfTopLevel("RadioWide")[0]).GetRecSetFromSelf("RxFrequencySplit");
            IDecimalField siblingTGFailsoftRxFrequency = self.GetSibling("TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900") as IDecimalField;

            if (GlobalUtility.CompareVersion(codeplugVersion, "R15.00.00") < 0)
            {
                isMatch = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(RxFrequencySplitRecSet, siblingTGFailsoftRxFrequency, false, out dicRxFreq);
            }
            else
            {
                isMatch = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(RxFrequencySplitRecSet, siblingTGFailsoftRxFrequency, true, out dicRxFreq);
            }

            // As with the primary setter, the Tx field changes only on a match.
            if (isMatch)
            {
                (self as IDecimalField).Value = dicRxFreq;
            }
        }

        [HostNode("Applicable", "TrkPerTalkgroupTalkgroupFailsoft_A8005")]
        [HostNode("Applicable", "TrkPerTalkgroupSecondaryFailsoftRxFrequencyMHz_A8900")]
        [HostNode("Applicable", "TrkPerTalkgroupFailsoftRxFrequencyMHz_A8001")]
        [HostNode("Applicable", "TrkPerTalkgroupTGSecondaryFailsoft_A19989")]
        [HostNode("Applicable", "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")]
        [HostNode("Applicable", "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("CommonTypeIITrunkingPersonality")]
        public static bool ConFsIsTlkGrp(INode self)
        {
            // The fields stay applicable unless the lookup below proves otherwise. A talkgroup
            // record with no referrers, or more than one, keeps all six fields applicable.
            bool result = true;
            System.Collections.Generic.IList<IRefField> refFields = (self.Parent as IRecord).ListAllReferFields();
            // Only a record referred to by exactly one field is checked. That single reference
            // leads to the trunking personality in its own trunked set.
            if (refFields.Count == 1)
            {
                IRecord tpRec = (refFields[0] as IRefField).GetIntraTopSetRecord("CommonTypeIITrunkingPersonality");
                if (tpRec != null)
                {
                    // The failsoft fields apply only when that personality's failsoft type is the
                    // talkgroup choice. A missing personality record leaves the default true.
                    result = ((tpRec.GetField("TrkPerGeneralFailsoftType_A8599") as IListField).Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_TALKGROUP.Key);
                }
            }
            return result;
        }
    }
}
