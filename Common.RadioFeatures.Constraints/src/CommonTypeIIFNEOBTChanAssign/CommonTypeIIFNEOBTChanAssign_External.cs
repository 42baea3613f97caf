/*
 * Validates the start and end frequencies of Tx and Rx rows in the Type II fixed network equipment
 * OBT channel assignment list. Four public handlers, each bound to one field, forward to two
 * shared private checks. An integer flag picks the direction: 0 reads the Tx fields and any other
 * value reads the Rx fields. Each check skips validation for the 700/800 MHz and 900 MHz system
 * bands and for disabled rows. Otherwise it compares the entered value with the RadioWide Tx or Rx
 * frequency split table and with the row's spacing. The end-frequency check also caps the channel
 * count across the first three rows at 380.
 */
using BL.Core.Interface;
using Common.RadioFeatures.Consts;
using ASTRO.RadioFeatures.Consts;
using ASTRO.RadioFeatures.Constraints.Utility;
using Pritatro.Common.CustomException;



namespace Common.RadioFeatures.Constraints.CommonTypeIIFNEOBTChanAssign
{
    /// <summary>
    /// Registered at Intra_Trunked level, so the handlers read records of the same trunked set
    /// through GetIntraTopSetRecord.
    /// </summary>
    [ConstraintSettingClassAttribute("CommonTypeIIFNEOBTChanAssign", ConstraintLevel.Intra_Trunked)]
    public static class CommonTypeIIFNEOBTChanAssign_External
    {
        /// <summary>
        /// check if the RxEndFreqMHz field is valid 
        /// </summary>
        /// <param name="self">RxEndFreqMHz field</param>
        /// <returns>if the RxEndFreqMHz field is valid ,it return true,else return false</returns>
        /// Upstream :
        ///        CommonTrunkHeader.CommonTrkSysGeneralTypeIIFrequencyBand
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListRxEnable
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListRxStartFrequencyMHz
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListRxSpacingKHz
        /// Downstream:
        ///         RadioWide.RadioWide.RadWideLabtoolRxBandSplitName
        ///         RadioWide.RadioWide.RadWideLabtoolRxStartFrequencySplit
        ///         RadioWide.RadioWide.RadWideLabtoolRxEndFrequencySplit
        [HostNodeAttribute("Valid", "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        [ReferSetAttribute("RadioWide")]
        public static bool ConTrkSysOBTRxEndFreqIsValid(this INode self)
        {
            // Passes flag 1, so the shared check reads the Rx enable, Rx start, Rx spacing and
            // RxFrequencySplit fields.
            return CommonMethodForRxTxEndFreqIsValid(self, 1);
        }
        /// <summary>
        /// check if the RxStartFreq1MHz field is valid 
        /// </summary>
        /// <param name="self">RxStartFreq1MHz field</param>
        /// <returns>if the RxStartFreq1MHz field is valid ,it return true,else return false</returns>
        /// Upstream :
        ///        CommonTrunkHeader.CommonTrkSysGeneralTypeIIFrequencyBand
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListRxEnable
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListRxSpacingKHz
        /// Downstream:
        ///         RadioWide.RadioWide.RadWideLabtoolRxBandSplitName
        ///         RadioWide.RadioWide.RadWideLabtoolRxStartFrequencySplit
        ///         RadioWide.RadioWide.RadWideLabtoolRxEndFrequencySplit
        [HostNodeAttribute("Valid", "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        [ReferSetAttribute("RadioWide")]
        public static bool ConTrkSysOBTRxStartFreq1IsValid(this INode self)
        {
            // Passes flag 1, so the start check reads Rx enable and Rx spacing and walks
            // RxFrequencySplit.
            return CommonMethodForStartFreq1IsValid(self, 1);
        }

        /// <summary>
        /// check if the TxEndFreqMHz field is valid 
        /// </summary>
        /// <param name="self">TxEndFreqMHz field</param>
        /// <returns>if the TxEndFreqMHz field is valid ,it return true,else return false</returns>
        /// Upstream :
        ///        CommonTrunkHeader.CommonTrkSysGeneralTypeIIFrequencyBand
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListTxEnable
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListTxStartFrequencyMHz
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListTxSpacingKHz
        /// Downstream:
        ///         RadioWide.RadioWide.RadWideLabtoolTxBandSplitName
        ///         RadioWide.RadioWide.RadWideLabtoolTxStartFrequencySplit
        ///         RadioWide.RadioWide.RadWideLabtoolTxEndFrequencySplit
        [HostNodeAttribute("Valid", "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        [ReferSetAttribute("RadioWide")]
        public static bool ConTrkSysOBTTxEndFreqIsValid(this INode self)
        {
            // Passes flag 0, which selects the Tx fields and TxFrequencySplit in the shared
            // end-frequency check.
            return CommonMethodForRxTxEndFreqIsValid(self, 0);
        }
        /// <summary>
        /// Checks run in order, and the first failure sends its error and returns false. First
        /// comes band-split containment, then alignment to the row's start and spacing, then the
        /// channel-count cap. The method returns true only from the early skips or from a
        /// channel-count branch that stays within 380.
        /// </summary>
        private static bool CommonMethodForRxTxEndFreqIsValid(INode self, int TxRxFlag)
        {
            IListField trkSysGeneralTypeIIFrequencyBandField = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            // For the 700/800 MHz and 900 MHz system bands every later check is skipped and the
            // field is accepted.
            if (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key
                || trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                return true;
            }

            // The field's parent is its list row. The enable flag, spacing and RecNum all come
            // from this row.
            IRecord record = self.Parent as IRecord;

            //Get Enable value
            IBoolField enableField = TxRxFlag == 0 ? record.GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField :
                record.GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;

            // A disabled Tx or Rx direction is not validated, so any value is accepted.
            if (!enableField.Value)
            {
                return true;
            }

            #region Get Local variables
            // The decimal value is converted to an int with the same FrequencyConvertBack
            // arguments as every other frequency in this method. This lets the comparisons and
            // modulo arithmetic below work on one integer scale.
            int currentValue = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1, false);

            // The start frequency comes from the same row, through a sibling of the end field.
            int startFreq =
            ConstraintUtility.FrequencyConvertBack(((TxRxFlag == 0 ? self.GetSibling("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField :
            self.GetSibling("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField).Value), 1, false);

            IListField spacingField = TxRxFlag == 0 ? record.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField :
                record.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;

            // The spacing is the CP value mapped to the list choice, not the displayed string. It
            // shares the integer scale of the converted frequencies.
            int space = spacingField.ValueChoiceMap.FindCPValueByStringValue(spacingField.Value);
            // Only the first RadioWide record supplies the frequency split table.
            IRecord radioWideRecord = self.GetRecSetOfTopLevel("RadioWide")[0];
            #endregion

            #region Check the result of band split
            // Every split whose band name matches the system band (VHF, UHF1 or UHF2) must contain
            // the value, because any matching split that does not contain it fails at once. Splits
            // of other bands are ignored. If no split matches, the loop passes without error.
            foreach (var item in TxRxFlag == 0 ? radioWideRecord.GetRecSetByAbsOrRelPath("TxFrequencySplit") : radioWideRecord.GetRecSetByAbsOrRelPath("RxFrequencySplit"))
            {
                #region Get Band split values that will be used in the following code

                string bandSplit = TxRxFlag == 0 ? (item.GetField("RadWideLabtoolTxBandSplitName_A24799") as IListField).Value :
                    (item.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value;

                IDecimalField startFreqSplitField = TxRxFlag == 0 ? item.GetField("RadWideLabtoolTxStartFrequencySplit_A9571") as IDecimalField :
                    item.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField;

                IDecimalField endFreqSplitField = TxRxFlag == 0 ? item.GetField("RadWideLabtoolTxEndFrequencySplit_A9532") as IDecimalField :
                    item.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField;

                int startFreqSplit = ConstraintUtility.FrequencyConvertBack(startFreqSplitField.Value, 1, false);

                int endFreqSplit = ConstraintUtility.FrequencyConvertBack(endFreqSplitField.Value, 1, false);
                #endregion

                #region Check the result
                // The three band pairs are joined by OR, so at most one pair can hold for a given
                // system band value. Without the parentheses' effect, a split named for one band
                // would be tested against another band's system setting.
                if (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key &&
                    bandSplit == RadWideLabtoolTxBandSplitName_A24799_Lov.ID_VHF.Key
                    || (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key &&
                    bandSplit == RadWideLabtoolTxBandSplitName_A24799_Lov.ID_UHF1.Key
                    || (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key &&
                    bandSplit == RadWideLabtoolTxBandSplitName_A24799_Lov.ID_UHF2.Key)))
                {
                    // The split bounds are inclusive. A value equal to startFreqSplit or
                    // endFreqSplit passes.
                    if (currentValue < startFreqSplit || currentValue > endFreqSplit)
                    {
                        // The error code depends on which field is being validated. A field with
                        // neither name still fails, but no error is sent.
                        if (self.Name == "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529")
                        {
                            self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTTX_BANDSPLIT);
                        }

                        if (self.Name == "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012")
                        {
                            self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTRX_BANDSPLIT);
                        }

                        return false;
                    }
                }
                #endregion


            }
            #endregion

            #region Check the current freq:should not smaller than start freq
            // The end must not lie below the start and must sit a whole number of spacings above
            // it. Example: start 4500 and spacing 125 accept 4750 (250 % 125 = 0) but reject 4700
            // (200 % 125 = 75).
            if (currentValue < startFreq || (currentValue - startFreq) % space != 0)
            {
                if (self.Name == "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529")
                {
                    self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTTX);
                }

                if (self.Name == "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012")
                {
                    self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTRX);
                }

                return false;
            }
            #endregion

            #region Check the record number
            // The row's parent record set holds all OBT channel assignment rows. Its TotalNum
            // decides whether the channel-count check runs.
            IRecSet parent = (record as INode).Parent as IRecSet;
            // Channel counting runs only when the list has more than two rows. With two or fewer
            // rows, control falls through to the final error below.
            if (parent.TotalNum > 2)
            {
                // The first three rows are fetched by position whatever row is being validated.
                // Rows past index 2 take no part in the count.
                IRecord rec1 = parent[0];
                IRecord rec2 = parent[1];
                IRecord rec3 = parent[2];
                // Row 0 is limited by its own channel count alone.
                if (record.RecNum == 0)
                {
                    IDecimalField currentEndField = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField;

                    IDecimalField startFreqField = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField;

                    IListField spacingField1 = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;

                    int currentEndValue1 = ConstraintUtility.FrequencyConvertBack(currentEndField.Value, 1, false);
                    int startFreqValue1 = ConstraintUtility.FrequencyConvertBack(startFreqField.Value, 1, false);
                    int spacing1 = spacingField1.ValueChoiceMap.FindCPValueByStringValue(spacingField1.Value);
                    // The channel count is the number of grid points from start to end inclusive.
                    // Example: start 1000, end 1500 and spacing 125 give 500 / 125 + 1 = 5
                    // channels. Integer division drops a trailing partial step.
                    if ((currentEndValue1 - startFreqValue1) / spacing1 + 1 <= 380)
                    {
                        return true;
                    }
                    else
                    {
                        self.SendInvalidError(CPSErrorCodes.PWS_E_MAX_ALLOWED_CHANNEL_EXCEEDED);
                        return false;
                    }

                }
                else if (record.RecNum == 1)
                {
                    IDecimalField currentEndField = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField;

                    IDecimalField startFreqField = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField;

                    IListField spacingField1 = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;

                    int currentEndValue1 = ConstraintUtility.FrequencyConvertBack(currentEndField.Value, 1, false);
                    int startFreqValue1 = ConstraintUtility.FrequencyConvertBack(startFreqField.Value, 1, false);
                    int spacing1 = spacingField1.ValueChoiceMap.FindCPValueByStringValue(spacingField1.Value);

                    IDecimalField currentEndField2 = TxRxFlag == 0 ? rec2.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField :
                        rec2.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField;

                    IDecimalField startFreqField2 = TxRxFlag == 0 ? rec2.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField :
                        rec2.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField;

                    IListField spacingField2 = TxRxFlag == 0 ? rec2.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField :
                        rec2.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;

                    int currentEndValue2 = ConstraintUtility.FrequencyConvertBack(currentEndField2.Value, 1, false);
                    int startFreqValue2 = ConstraintUtility.FrequencyConvertBack(startFreqField2.Value, 1, false);
                    int spacing2 = spacingField2.ValueChoiceMap.FindCPValueByStringValue(spacingField2.Value);


                    // Both counts use the same inclusive formula. Example: 200 channels in row 0
                    // and 181 in row 1 total 381 and fail with the "second" error code.
                    int num1 = (currentEndValue1 - startFreqValue1) / spacing1 + 1;
                    int num2 = (currentEndValue2 - startFreqValue2) / spacing2 + 1;

                    if (num1 + num2 <= 380)
                    {
                        return true;
                    }
                    else
                    {
                        self.SendInvalidError(CPSErrorCodes.PWS_E_MAX_ALLOWED_CHANNEL_EXCEEDED_SECOND);
                        return false;
                    }
                }
                else
                {
                    // Row index 2 and any later row are limited by the sum of the first three
                    // rows. A later row's own channels are never counted here.
                    IDecimalField currentEndField = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField;

                    IDecimalField startFreqField = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField;

                    IListField spacingField1 = TxRxFlag == 0 ? rec1.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField :
                        rec1.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;

                    int currentEndValue1 = ConstraintUtility.FrequencyConvertBack(currentEndField.Value, 1, false);
                    int startFreqValue1 = ConstraintUtility.FrequencyConvertBack(startFreqField.Value, 1, false);
                    int spacing1 = spacingField1.ValueChoiceMap.FindCPValueByStringValue(spacingField1.Value);


                    IDecimalField currentEndField2 = TxRxFlag == 0 ? rec2.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField :
                        rec2.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField;

                    IDecimalField startFreqField2 = TxRxFlag == 0 ? rec2.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField :
                        rec2.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField;

                    IListField spacingField2 = TxRxFlag == 0 ? rec2.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField :
                        rec2.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;

                    int currentEndValue2 = ConstraintUtility.FrequencyConvertBack(currentEndField2.Value, 1, false);
                    int startFreqValue2 = ConstraintUtility.FrequencyConvertBack(startFreqField2.Value, 1, false);
                    int spacing2 = spacingField2.ValueChoiceMap.FindCPValueByStringValue(spacingField2.Value);


                    IDecimalField currentEndField3 = TxRxFlag == 0 ? rec3.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField :
                        rec3.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField;

                    IDecimalField startFreqField3 = TxRxFlag == 0 ? rec3.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField :
                        rec3.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField;

                    IListField spacingField3 = TxRxFlag == 0 ? rec3.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField :
                        rec3.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;

                    int currentEndValue3 = ConstraintUtility.FrequencyConvertBack(currentEndField3.Value, 1, false);
                    int startFreqValue3 = ConstraintUtility.FrequencyConvertBack(startFreqField3.Value, 1, false);
                    int spacing3 = spacingField3.ValueChoiceMap.FindCPValueByStringValue(spacingField3.Value);

                    // The sum of all three counts must stay within 380. Exceeding it sends the
                    // "third" error code whichever row index reached this branch.
                    int num1 = (currentEndValue1 - startFreqValue1) / spacing1 + 1;
                    int num2 = (currentEndValue2 - startFreqValue2) / spacing2 + 1;
                    int num3 = (currentEndValue3 - startFreqValue3) / spacing3 + 1;

                    if (num1 + num2 + num3 <= 380)
                    {
                        return true;
                    }
                    else
                    {
                        self.SendInvalidError(CPSErrorCodes.PWS_E_MAX_ALLOWED_CHANNEL_EXCEEDED_THIRD);
                        return false;
                    }
                }
            }
            #endregion

            // This is reached only when the list has two or fewer rows. The field-specific
            // "without valid values" error is sent and the field fails.
            if (self.Name == "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529")
            {
                self.SendInvalidError(CPSErrorCodes.PWS_E_FIELD_WITHOUT_VALID_VALUES);
            }

            if (self.Name == "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012")
            {
                self.SendInvalidError(CPSErrorCodes.PWS_E_FIELD_WITHOUT_VALID_VALUES_RX);
            }
            return false;
        }

        /// <summary>
        /// check if the TxStartFreqMHz field is valid 
        /// </summary>
        /// <param name="self">TxStartFreqMHz field</param>
        /// <returns>if the TxStartFreqMHz field is valid ,it return true,else return false</returns>
        /// Upstream :
        ///        CommonTrunkHeader.CommonTrkSysGeneralTypeIIFrequencyBand
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListTxEnable
        ///        CommonTypeIIFNEOBTChanAssign.CommonTrkSysOBTChannelAssignListTxSpacingKHz
        /// Downstream:
        ///         RadioWide.RadioWide.RadWideLabtoolTxBandSplitName
        ///         RadioWide.RadioWide.RadWideLabtoolTxStartFrequencySplit
        ///         RadioWide.RadioWide.RadWideLabtoolTxEndFrequencySplit
        [HostNodeAttribute("Valid", "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        [ReferSetAttribute("RadioWide")]
        public static bool ConTrkSysOBTTxStartFreq1IsValid(this INode self)
        {
            return CommonMethodForStartFreq1IsValid(self, 0);
        }
        /// <summary>
        /// The enable check runs before the band lookup here, unlike the end-frequency check. Both
        /// orders give the same result because each is a plain early return.
        /// </summary>
        private static bool CommonMethodForStartFreq1IsValid(INode self, int TxRxFlag)
        {
            IRecord record = self.Parent as IRecord;
            IBoolField enableField = TxRxFlag == 0 ? record.GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField :
                record.GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
            // A disabled direction accepts any start value.
            if (!enableField.Value)
            {
                return true;
            }

            int currentValue = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1, false);

            IListField trkSysGeneralTypeIIFrequencyBandField = self.GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment").GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            // For 700/800 MHz and 900 MHz systems the start value is accepted without split or
            // grid checks.
            if (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key
                || trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                return true;
            }
            // For VHF the loop stops at the first split named VHF. An out-of-range value there
            // fails, and an in-range value breaks out, so later VHF splits are never consulted. If
            // the table has no VHF split, the check passes silently.
            if (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
            {

                IRecord radioWideRecord = (self.GetRecSetOfTopLevel("RadioWide"))[0];
                foreach (var item in TxRxFlag == 0 ? radioWideRecord.GetRecSetByAbsOrRelPath("TxFrequencySplit") :
                    radioWideRecord.GetRecSetByAbsOrRelPath("RxFrequencySplit"))
                {
                    string bandSplit = TxRxFlag == 0 ? (item.GetField("RadWideLabtoolTxBandSplitName_A24799") as IListField).Value :
                        (item.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value;

                    IDecimalField startFreqSplitField = TxRxFlag == 0 ? item.GetField("RadWideLabtoolTxStartFrequencySplit_A9571") as IDecimalField :
                        item.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField;

                    IDecimalField endFreqSplitField = TxRxFlag == 0 ? item.GetField("RadWideLabtoolTxEndFrequencySplit_A9532") as IDecimalField :
                        item.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField;

                    int startFreqSplit = ConstraintUtility.FrequencyConvertBack(startFreqSplitField.Value, 1, false);

                    int endFreqSplit = ConstraintUtility.FrequencyConvertBack(endFreqSplitField.Value, 1, false);

                    if (bandSplit == RadWideLabtoolTxBandSplitName_A24799_Lov.ID_VHF.Key)
                    {
                        // The split bounds are inclusive. A start equal to the split's start or
                        // end frequency is accepted.
                        if (currentValue < startFreqSplit || currentValue > endFreqSplit)
                        {
                            // The interference error code is chosen from the field name, one for
                            // Rx start and one for Tx start.
                            if (self.Name == "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")
                            {
                                self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTRXINTERFERENCE);
                            }
                            if (self.Name == "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568")
                            {
                                self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTTXINTERFERENCE);
                            }
                            return false;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        
            // The UHF1 block follows the VHF pattern: the first UHF1 split found decides, and an
            // in-range value breaks out.
            if (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
            {

                IRecord radioWideRecord = (self.GetRecSetOfTopLevel("RadioWide"))[0];
                foreach (var item in TxRxFlag == 0 ? radioWideRecord.GetRecSetByAbsOrRelPath("TxFrequencySplit") :
                    radioWideRecord.GetRecSetByAbsOrRelPath("RxFrequencySplit"))
                {
                    string bandSplit = TxRxFlag == 0 ? (item.GetField("RadWideLabtoolTxBandSplitName_A24799") as IListField).Value :
                        (item.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value;

                    IDecimalField startFreqSplitField = TxRxFlag == 0 ? item.GetField("RadWideLabtoolTxStartFrequencySplit_A9571") as IDecimalField :
                        item.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField;

                    IDecimalField endFreqSplitField = TxRxFlag == 0 ? item.GetField("RadWideLabtoolTxEndFrequencySplit_A9532") as IDecimalField :
                        item.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField;

                    int startFreqSplit = ConstraintUtility.FrequencyConvertBack(startFreqSplitField.Value, 1, false);

                    int endFreqSplit = ConstraintUtility.FrequencyConvertBack(endFreqSplitField.Value, 1, false);

                    if (bandSplit == RadWideLabtoolTxBandSplitName_A24799_Lov.ID_UHF1.Key)
                    {
                        if (currentValue < startFreqSplit || currentValue > endFreqSplit)
                        {
                            if (self.Name == "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")
                            {
                                self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTRXINTERFERENCE);
                            }
                            if (self.Name == "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568")
                            {
                                self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTTXINTERFERENCE);
                            }
                            return false;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

            }
            // The UHF2 block behaves like the two before it. The system band holds one value, so
            // at most one of these three blocks does any work.
            if (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {

                IRecord radioWideRecord = (self.GetRecSetOfTopLevel("RadioWide"))[0];
                foreach (var item in TxRxFlag == 0 ? radioWideRecord.GetRecSetByAbsOrRelPath("TxFrequencySplit") :
                    radioWideRecord.GetRecSetByAbsOrRelPath("RxFrequencySplit"))
                {
                    string bandSplit = TxRxFlag == 0 ? (item.GetField("RadWideLabtoolTxBandSplitName_A24799") as IListField).Value :
                        (item.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value;

                    IDecimalField startFreqSplitField = TxRxFlag == 0 ? item.GetField("RadWideLabtoolTxStartFrequencySplit_A9571") as IDecimalField :
                        item.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField;

                    IDecimalField endFreqSplitField = TxRxFlag == 0 ? item.GetField("RadWideLabtoolTxEndFrequencySplit_A9532") as IDecimalField :
                        item.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField;

                    int startFreqSplit = ConstraintUtility.FrequencyConvertBack(startFreqSplitField.Value, 1, false);

                    int endFreqSplit = ConstraintUtility.FrequencyConvertBack(endFreqSplitField.Value, 1, false);

                    if (bandSplit == RadWideLabtoolTxBandSplitName_A24799_Lov.ID_UHF2.Key)
                    {
                        if (currentValue < startFreqSplit || currentValue > endFreqSplit)
                        {
                            if (self.Name == "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")
                            {
                                self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTRXINTERFERENCE);
                            }
                            if (self.Name == "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568")
                            {
                                self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTTXINTERFERENCE);
                            }
                            return false;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

            }
        

            IListField spacingField = TxRxFlag == 0 ? record.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField :
                record.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;

            // The spacing is held as a double. The % tests then work on its whole CP value, as
            // they do on the integer start value.
            double spacing = spacingField.ValueChoiceMap.FindCPValueByStringValue(spacingField.Value);
            // Both the spacing and the start must lie on a common grid. VHF allows a 500 grid,
            // other bands a 1000 grid, and every band also accepts the 1250 grid below. Example:
            // VHF, spacing 1250 and start 3750 fail the 500 test because 1250 % 500 = 250, then
            // pass the 1250 test.
            if (trkSysGeneralTypeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
            {
                if (spacing % 500 == 0 && currentValue % 500 == 0)
                {
                    return true;
                }
            }
            else
            {
                if (spacing % 1000 == 0 && currentValue % 1000 == 0)
                {
                    return true;
                }
            }

            // This fallback applies to every band. For a non-VHF band, start 3100 with spacing
            // 1000 fails both grids and reaches the error below.
            if (spacing % 1250 == 0 && currentValue % 1250 == 0)
            {
                return true;
            }


            // A value on no accepted grid sends the Rx or Tx start error, depending on which field
            // is being validated.
            if (self.Name == "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")
            {
                self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTRXSTART);
            }
            if (self.Name == "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568")
            {
                self.SendInvalidError(CPSErrorCodes.PWS_E_INVALID_COMMON_TRUNKING_SETTINGS_OBTTXSTART);
            }
            return false;
        }

    }
}
