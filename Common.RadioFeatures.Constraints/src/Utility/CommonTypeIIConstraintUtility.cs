/*
 * Checks a trunking transmit frequency against the band plan of a type II fixed network equipment
 * (FNE) record, for personality fields and for control-channel fields. Both
 * BaseTypeIIFailsoftTxFreqIsValid methods follow one flow. They scale the Rx and Tx values to
 * integers and accept at once when open frequency is set. Otherwise they reject with a "not
 * available" code when the radio band is disabled, then locate the FNE record. Last they test the
 * band's fixed Rx/Tx offset or its channel-assignment grid, sending a "not valid" code when
 * nothing matches. conSetValueTxFrequency_share4Applicable applies the same offsets from the Rx
 * split table but reports no error code.
 */
namespace Common.RadioFeatures.Constraints.Utility
{
    using BL.Core.Interface;
    using Common.RadioFeatures.Consts;
    using ASTRO.RadioFeatures.Constraints.Utility;
    using ASTRO.RadioFeatures.Consts;
    using Pritatro.Common.CustomException;

    /// <summary>
    /// Stateless helpers: every method reads the codeplug tree through the INode passed in, and
    /// takes the first record of the top-level RadioWide set as the radio-wide settings.
    /// </summary>
    public static class CommonTypeIIConstraintUtility
    {
        /// <summary>
        /// self must be an IDecimalField holding the Tx frequency and rxFrequency its paired Rx
        /// field. recFNE may be null, in which case it is looked up through the sibling system
        /// reference. Returns true when the value passes or cannot be checked, and false after
        /// sending an error code for the recognised field names.
        /// </summary>
        public static bool BaseTypeIIFailsoftTxFreqIsValid(INode self, IDecimalField rxFrequency, IRecord recFNE)
        {
            IRecord recRadioWide = self.GetRecSetOfTopLevel("RadioWide")[0];

            // Every frequency in this method goes through the same conversion and ×5 scale, so the
            // offsets and range bounds below compare in one integer unit.
            int iRxFreq = ConstraintUtility.FrequencyConvertBack(rxFrequency.Value, 1, false) * 5;
            int iTxFreq = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1, false) * 5;
            bool isFrequenyOpen = (recRadioWide.GetField("RadInfoFrequencyRangesOpenFrequency_A22699") as IBoolField).Value;
            IRecord virtualRadioOptions = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            IRecSet recsetTxFrequencySplit = recRadioWide.GetChild("TxFrequencySplit") as IRecSet;
            // Open frequency mode bypasses all band and offset rules; the values read above go
            // unused in that case.
            if (isFrequenyOpen)
            {
                return true;
            }

            // Band availability is checked before the FNE plan; the null last argument means no
            // radio model record is passed here. Only the six field names below get a "not
            // available" code, and any other node name returns false with no error sent.
            if (!ConstraintUtility.IsTxFrequencyBandEnabled(iTxFreq, virtualRadioOptions, recRadioWide, recsetTxFrequencySplit, null))
            {
                if (self.Name == "TrkPerGeneralSecondaryTxFrequencyMHz_A12902")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_GENERAL_SECONDARY_TX_FREQUENCY_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerGeneralTxFrequencyMHz_A9413")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_GENERAL_TX_FREQUENCY_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_ANNOUNCEMENT_GROUP_AG_FAILSOFT_TX_FREQUENCY_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_ANNOUNCEMENT_GROUP_AG_SECONDARY_TX_FREQUENCY_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_TALK_GROUP_FAILSOFT_TX_FREQ_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_TALK_GROUP_SECONDARY_TX_FREQUENCY_NOT_AVAIABLE);
                }
                return false;
            }

            //verify whether the recFNE is null.
            if (null == recFNE)
            {
                // With no FNE record passed in, the record is found through the system selected in
                // the sibling TrkPerGeneralSystem_A9237 reference, then through that system's
                // TrkSysFixedNetworkEquipment_42165 reference.
                IRecord recTrkPerGeneralSystemRecord = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
                if (null != recTrkPerGeneralSystemRecord)
                {
                    recFNE = (recTrkPerGeneralSystemRecord.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
                }
            }
            //if recFNE is still null, return true.
            if (null == recFNE)
            {
                // With no FNE to compare against, a value that passed the band test above is
                // accepted.
                return true;
            }

            //get type II band selection of FNE record
            IListField typeIIFrequencyBandField = (recFNE.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491")) as IListField;

            //take diiferent measure according to the band of type II of FNE
            if (typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                // For the 700/800 plan each Tx split row gives a range. A Tx inside the 700M_2
                // range (both bounds exclusive) must equal Rx + 30000000. A Tx inside the 800M_1
                // range (start inclusive, end exclusive) must equal Rx − 45000000. Example:
                // iRxFreq 100000000 passes only with iTxFreq 130000000 in the first case, and
                // iRxFreq 200000000 needs 155000000 in the second. If no row accepts, control
                // reaches the error reporting below, since the 900 test cannot match this band.
                foreach (IRecord recRadWideTxForPlus755Or852Record in recsetTxFrequencySplit)
                {
                    string splitName = (recRadWideTxForPlus755Or852Record.GetField("RadWideLabtoolTxBandSplitName_A24799") as IListField).Value;
                    int iStartFreq = ConstraintUtility.FrequencyConvertBack((recRadWideTxForPlus755Or852Record.GetField("RadWideLabtoolTxStartFrequencySplit_A9571") as IDecimalField).Value, 1, false) * 5;
                    int iEndFreq = ConstraintUtility.FrequencyConvertBack((recRadWideTxForPlus755Or852Record.GetField("RadWideLabtoolTxEndFrequencySplit_A9532") as IDecimalField).Value, 1, false) * 5;
                    if (splitName == ASTRO.RadioFeatures.Consts.RadWideLabtoolTxBandSplitName_A24799_Lov.ID_P_700M_2.Key && iTxFreq > iStartFreq && iTxFreq < iEndFreq)
                    {
                        if (iTxFreq == (iRxFreq + 30000000))
                        {
                            return true;
                        }
                    }
                    if (splitName == ASTRO.RadioFeatures.Consts.RadWideLabtoolTxBandSplitName_A24799_Lov.ID_P_800M_1.Key && iTxFreq >= iStartFreq && iTxFreq < iEndFreq)
                    {
                        if (iTxFreq == (iRxFreq - 45000000))
                        {
                            return true;
                        }
                    }
                }
            }
            //take diiferent measure according to the band of type II of FNE for 900MHz
            if (typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                // The 900 band accepts only Tx = Rx − 39000000 and applies no range check; for
                // example, Rx 300000000 needs Tx 261000000.
                if (iTxFreq == (iRxFreq - 39000000))
                {
                    return true;
                }
            }
            //take diiferent measure according to the band of type II of FNE
            else if (typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key || typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key || typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                // The VHF, UHF1 and UHF2 plans are checked against the FNE's channel-assignment
                // rows instead of a fixed Rx/Tx offset.
                IRecSet typeIIBandSelection = recFNE.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;

                foreach (IRecord recFleetMapping in typeIIBandSelection)
                {
                    IBoolField chanAssignEnable = (recFleetMapping.GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField);
                    int TxFreqStart = ConstraintUtility.FrequencyConvertBack((recFleetMapping.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField).Value, 1, false) * 5;
                    int TxFreqEnd = ConstraintUtility.FrequencyConvertBack((recFleetMapping.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField).Value, 1, false) * 5;
                    IListField chanAssignSpacingField = (recFleetMapping.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField);
                    // The spacing list holds a string value; FindCPValueByStringValue maps it
                    // through ValueChoiceMap to an integer, which is then scaled by 5 like the
                    // frequencies.
                    int chanAssignSpacing = ElementValueExtensions.FindCPValueByStringValue(chanAssignSpacingField.ValueChoiceMap, chanAssignSpacingField.Value);
                    // A row accepts when it is enabled, the Tx lies between its start and end
                    // inclusive, and the Tx sits a whole number of steps from the start. Example:
                    // start 1000 with spacing 25 gives a step of 125, so Tx 1250 passes (250 % 125
                    // = 0) and Tx 1260 fails. The first accepting row ends the method.
                    if (chanAssignEnable.Value && (iTxFreq >= TxFreqStart) && (iTxFreq <= TxFreqEnd) && (((iTxFreq - TxFreqStart) % (chanAssignSpacing * 5)) == 0))
                    {
                        return true;
                    }
                }
            }
            // Reached when the FNE band is none of the handled keys or no rule accepted the value.
            // The same six field names get their "not valid" codes here, which differ from the
            // "not available" codes used for a disabled band.
            if (self.Name == "TrkPerGeneralSecondaryTxFrequencyMHz_A12902")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_GENERAL_SECONDARY_TX_FREQUENCY_NOT_VALIED);
            }
            if (self.Name == "TrkPerGeneralTxFrequencyMHz_A9413")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_GENERAL_TX_FREQUENCY_NOT_VALIED);
            }
            if (self.Name == "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_ANNOUNCEMENT_GROUP_AG_FAILSOFT_TX_FREQUENCY_NOT_VALIED);
            }
            if (self.Name == "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_ANNOUNCEMENT_GROUP_AG_SECONDARY_TX_FREQUENCY_NOT_VALIED);
            }
            if (self.Name == "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_TALK_GROUP_FAILSOFT_TX_FREQ_NOT_VALIED);
            }
            if (self.Name == "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_TALK_GROUP_SECONDARY_TX_FREQUENCY_NOT_VALIED);
            }

            return false;
        }

        /// <summary>
        /// Runs the same checks and sends the same error codes as BaseTypeIIFailsoftTxFreqIsValid,
        /// with two differences. The radio model record goes to IsTxFrequencyBandEnabled. The
        /// 700M_2 Rx + 30000000 rule applies only when Is7800MHzUsedinCodeplug is true; otherwise,
        /// under the 700/800 plan, only the 800M_1 rule can accept a value.
        /// </summary>
        public static bool BaseTypeIIFailsoftTxFreqIsValid_7155(INode self, IDecimalField rxFrequency, IRecord recFNE)
        {
            IRecord recRadioWide = self.GetRecSetOfTopLevel("RadioWide")[0];
            IRecord virtualRadioModelRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            int iRxFreq = ConstraintUtility.FrequencyConvertBack(rxFrequency.Value, 1, false) * 5;
            // Same conversion and ×5 scale as the Rx value, so the offset equalities below compare
            // like units.
            int iTxFreq = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1, false) * 5;
            bool isFrequenyOpen = (recRadioWide.GetField("RadInfoFrequencyRangesOpenFrequency_A22699") as IBoolField).Value;
            IRecord virtualRadioOptions = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            IRecSet recsetTxFrequencySplit = recRadioWide.GetChild("TxFrequencySplit") as IRecSet;
            // Open frequency still wins before any band test, as in the other variant.
            if (isFrequenyOpen)
            {
                return true;
            }

            // Unlike the other variant, the band test receives the model record loaded above. A
            // disabled band gives the field's "not available" code and returns false; unlisted
            // field names return false silently.
            if (!ConstraintUtility.IsTxFrequencyBandEnabled(iTxFreq, virtualRadioOptions, recRadioWide, recsetTxFrequencySplit, virtualRadioModelRecord))
            {
                if (self.Name == "TrkPerGeneralSecondaryTxFrequencyMHz_A12902")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_GENERAL_SECONDARY_TX_FREQUENCY_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerGeneralTxFrequencyMHz_A9413")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_GENERAL_TX_FREQUENCY_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_ANNOUNCEMENT_GROUP_AG_FAILSOFT_TX_FREQUENCY_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_ANNOUNCEMENT_GROUP_AG_SECONDARY_TX_FREQUENCY_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_TALK_GROUP_FAILSOFT_TX_FREQ_NOT_AVAIABLE);
                }
                if (self.Name == "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")
                {
                    self.SendInvalidError(CPSErrorCodes.TRK_PER_TALK_GROUP_SECONDARY_TX_FREQUENCY_NOT_AVAIABLE);
                }
                return false;
            }

            //verify whether the recFNE is null.
            if (null == recFNE)
            {
                // Same fallback as the other variant: the FNE record is found through the sibling
                // system reference, and stays null when no system is selected.
                IRecord recTrkPerGeneralSystemRecord = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
                if (null != recTrkPerGeneralSystemRecord)
                {
                    recFNE = (recTrkPerGeneralSystemRecord.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
                }
            }
            //if recFNE is still null, return true.
            if (null == recFNE)
            {
                // Without an FNE record the value passes once the band test has passed.
                return true;
            }

            //get type II band selection of FNE record
            IListField typeIIFrequencyBandField = (recFNE.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491")) as IListField;

            //take diiferent measure according to the band of type II of FNE
            if (typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                // Computed once before the loop because it depends only on radio-wide and model
                // flags, not on the split row.
                bool is7800MHzUsedinCodeplug = Is7800MHzUsedinCodeplug(self);
                foreach (IRecord recRadWideTxForPlus755Or852Record in recsetTxFrequencySplit)
                {
                    string splitName = (recRadWideTxForPlus755Or852Record.GetField("RadWideLabtoolTxBandSplitName_A24799") as IListField).Value;
                    int iStartFreq = ConstraintUtility.FrequencyConvertBack((recRadWideTxForPlus755Or852Record.GetField("RadWideLabtoolTxStartFrequencySplit_A9571") as IDecimalField).Value, 1, false) * 5;
                    int iEndFreq = ConstraintUtility.FrequencyConvertBack((recRadWideTxForPlus755Or852Record.GetField("RadWideLabtoolTxEndFrequencySplit_A9532") as IDecimalField).Value, 1, false) * 5;
                    // The 700M_2 offset rule is skipped entirely when the codeplug does not use
                    // 7800 MHz, so such a Tx fails unless the 800M_1 rule below accepts it.
                    if (is7800MHzUsedinCodeplug && splitName == ASTRO.RadioFeatures.Consts.RadWideLabtoolTxBandSplitName_A24799_Lov.ID_P_700M_2.Key && iTxFreq > iStartFreq && iTxFreq < iEndFreq)
                    {
                        if (iTxFreq == (iRxFreq + 30000000))
                        {
                            return true;
                        }
                    }
                    // The 800M_1 rule is not gated by the codeplug flag; start is inclusive and
                    // end exclusive, and Tx must equal Rx − 45000000.
                    if (splitName == ASTRO.RadioFeatures.Consts.RadWideLabtoolTxBandSplitName_A24799_Lov.ID_P_800M_1.Key && iTxFreq >= iStartFreq && iTxFreq < iEndFreq)
                    {
                        if (iTxFreq == (iRxFreq - 45000000))
                        {
                            return true;
                        }
                    }
                }
            }
            //take diiferent measure according to the band of type II of FNE for 900MHz
            if (typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                // The 900 band has the same fixed rule as the other variant: Tx must equal Rx −
                // 39000000, with no range check.
                if (iTxFreq == (iRxFreq - 39000000))
                {
                    return true;
                }
            }
            //take diiferent measure according to the band of type II of FNE
            else if (typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key || typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key || typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                IRecSet typeIIBandSelection = recFNE.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;

                foreach (IRecord recFleetMapping in typeIIBandSelection)
                {
                    IBoolField chanAssignEnable = (recFleetMapping.GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField);
                    int TxFreqStart = ConstraintUtility.FrequencyConvertBack((recFleetMapping.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField).Value, 1, false) * 5;
                    int TxFreqEnd = ConstraintUtility.FrequencyConvertBack((recFleetMapping.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField).Value, 1, false) * 5;
                    IListField chanAssignSpacingField = (recFleetMapping.GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField);
                    int chanAssignSpacing = ElementValueExtensions.FindCPValueByStringValue(chanAssignSpacingField.ValueChoiceMap, chanAssignSpacingField.Value);
                    // Enabled row, Tx inside its inclusive range, and a whole number of scaled
                    // spacing steps from its start; the first such row accepts.
                    if (chanAssignEnable.Value && (iTxFreq >= TxFreqStart) && (iTxFreq <= TxFreqEnd) && (((iTxFreq - TxFreqStart) % (chanAssignSpacing * 5)) == 0))
                    {
                        return true;
                    }
                }
            }
            // Fall-through for an unmatched or unhandled band: the same "not valid" codes as the
            // other variant, then false.
            if (self.Name == "TrkPerGeneralSecondaryTxFrequencyMHz_A12902")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_GENERAL_SECONDARY_TX_FREQUENCY_NOT_VALIED);
            }
            if (self.Name == "TrkPerGeneralTxFrequencyMHz_A9413")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_GENERAL_TX_FREQUENCY_NOT_VALIED);
            }
            if (self.Name == "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_ANNOUNCEMENT_GROUP_AG_FAILSOFT_TX_FREQUENCY_NOT_VALIED);
            }
            if (self.Name == "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_ANNOUNCEMENT_GROUP_AG_SECONDARY_TX_FREQUENCY_NOT_VALIED);
            }
            if (self.Name == "TrkPerTalkgroupFailsoftTxFrequencyMHz_A8003")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_TALK_GROUP_FAILSOFT_TX_FREQ_NOT_VALIED);
            }
            if (self.Name == "TrkPerTalkgroupSecondaryFailsoftTxFrequencyMHz_A8902")
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PER_TALK_GROUP_SECONDARY_TX_FREQUENCY_NOT_VALIED);
            }

            return false;
        }

        /// <summary>
        /// Reports whether the codeplug uses 7800 MHz. For a model that UtilityMack.IsFreon does
        /// not flag, it reads the single RadInfoFrequencyRanges7800MHzUsedinCodeplug_A8512 field.
        /// For a flagged model it reads separate 700 MHz and 800 MHz flags, fetched as child nodes
        /// of RadioWide rather than as fields.
        /// </summary>
        public static bool Is7800MHzUsedinCodeplug(INode self)
        {
            IRecord recRadioWide = self.GetRecSetOfTopLevel("RadioWide")[0];
            if (!UtilityMack.IsFreon(self.GetRadioIdentityModelOptionRecord("VirtualRadioModel")))
            {
                return (recRadioWide.GetField("RadInfoFrequencyRanges7800MHzUsedinCodeplug_A8512") as IBoolField).Value;
            }
            else
            {
                IBoolField is700MHzUsedinCodeplug = recRadioWide.GetChild("RadInfoFrequencyRanges700MHzUsedinCodeplug_A42551") as IBoolField;
                IBoolField is800MHzUsedinCodeplug = recRadioWide.GetChild("RadInfoFrequencyRanges800MHzUsedinCodeplug_A42552") as IBoolField;
                // Both flags must be set, so a Freon model using only one of the two bands returns
                // false.
                return is700MHzUsedinCodeplug.Value && is800MHzUsedinCodeplug.Value;
            }
        }

        /// <summary>
        /// To make sure the value of the Tx Frequency is in +30MHz of the Rx FREQ.
        /// </summary>
        /// <param name="self">self tree node</param>
        /// <returns>true or false</returns>
        public static bool conSetValueTxFrequency_share4Applicable(INode self)
        {
            // The type II band comes from the parent record of the record set that holds self. The
            // paired Rx is read from the sibling TrkSysControlChannelsRxFrequencyMHz_A9018 field
            // of the same row.
            IListField typeIIFrequencyBandField = ((self.RecSet.Parent as IRecord).GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField);
            IDecimalField TxFreq = (self as IDecimalField);

            IRecord recRadioWide = self.GetRecSetOfTopLevel("RadioWide")[0];
            // Missing radio-wide data or a missing Rx split table makes the check pass rather than
            // fail.
            if (null == recRadioWide)
            {
                return true;
            }
            IRecSet RxFrequencySplit = recRadioWide.GetChild("RxFrequencySplit") as IRecSet;
            if (null == RxFrequencySplit)
            {
                return true;
            }
            int iRxFreq = ConstraintUtility.FrequencyConvertBack((self.GetSibling("TrkSysControlChannelsRxFrequencyMHz_A9018") as IDecimalField).Value, 1, false) * 5;
            // Starts true, so the value is accepted when the band is neither 700/800 nor 900, or
            // when the Rx falls in no matching split. No error code is sent; the caller only sees
            // false.
            bool rtnValue = true;
            //Start to check if the transmit frequency respects to the +30MHz rule
            if (typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                // The Rx split decides the offset. For the 700M or 700M_1 split (bounds
                // exclusive), Tx must equal Rx + 30000000. For the 800M split (start inclusive,
                // end exclusive), Tx must equal Rx − 45000000.
                foreach (IRecord rxFrequencySplit in RxFrequencySplit)
                {
                    string splitName = (rxFrequencySplit.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value;
                    if (splitName == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key || splitName == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M_1.Key)
                    {
                        if (iRxFreq > ConstraintUtility.FrequencyConvertBack((rxFrequencySplit.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5 && iRxFreq < ConstraintUtility.FrequencyConvertBack((rxFrequencySplit.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5)
                        {
                            // The expected Tx is rebuilt by dividing the scaled sum by 5 and
                            // converting forward, then compared with the decimal field value.
                            // Example: scaled Rx 100000000 gives 130000000, and 26000000 is
                            // converted. The continue skips the 800M test for this row.
                            rtnValue = TxFreq.Value == ConstraintUtility.FrequencyConvert((iRxFreq + 30000000) / 5,false);
                            continue;
                        }
                    }
                    // Each matching row overwrites rtnValue, so when several rows match, the
                    // result comes from the last one.
                    if ((rxFrequencySplit.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key && iRxFreq >= ConstraintUtility.FrequencyConvertBack((rxFrequencySplit.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5 && iRxFreq < ConstraintUtility.FrequencyConvertBack((rxFrequencySplit.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5)
                    {
                        rtnValue = TxFreq.Value == ConstraintUtility.FrequencyConvert((iRxFreq - 45000000) / 5,false);
                    }
                }
            }
            else if (typeIIFrequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                foreach (IRecord rxFrequencySplit in RxFrequencySplit)
                {
                    // For 900 the Rx must lie strictly inside a 900M split, and Tx must equal Rx −
                    // 39000000, converted back the same way.
                    if ((rxFrequencySplit.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value == ASTRO.RadioFeatures.Consts.RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key && iRxFreq > ConstraintUtility.FrequencyConvertBack((rxFrequencySplit.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5 && iRxFreq < ConstraintUtility.FrequencyConvertBack((rxFrequencySplit.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5)
                    {
                        rtnValue = TxFreq.Value == ConstraintUtility.FrequencyConvert((iRxFreq - 39000000) / 5,false);
                    }
                }
            }
            // True unless the last matching split's offset test failed.
            return rtnValue;
        }
    }
}
