/*
 * Holds static constraint handlers for a Type II trunking system: the frequency band, the channel
 * bandwidth, when adaptive power applies, and the system key flag. Attributes tag each handler
 * with the field it serves, the kind of check and the record sets it reads. The validators call
 * SendInvalidError with a code and return false on rejection, or return true; only
 * ConUpdateSystemKeyPresentValue writes a value, its own field. Band and bandwidth checks read the
 * radio option record, the first RadioWide record and sibling fields. They come as a pair and a
 * triple under different ProductCPVersion ranges, differing mainly in how the installed bands are
 * derived. The bandwidth check walks the OBT channel rows against the FCC narrowband split rows,
 * so its result depends on both record sets and on the band selected on the same record.
 */
namespace Common.RadioFeatures.Constraints.CommonTypeIIFixedNetworkEquipment
{
    using ASTRO.RadioFeatures.Constraints.ASKControl;
    using ASTRO.RadioFeatures.Consts;
    using ASTRO.RadioFeatures.Constraints.Utility;
    using BL.Core.Interface;
    using Common.RadioFeatures.Consts;
    using Pritatro.Common.CustomException;
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using Pritatro.CommonCPS.Server.EntityModel;
    using System.Linq;
    using System.Collections.Generic;

    [ConstraintSettingClass("CommonTypeIIFixedNetworkEquipment", ConstraintLevel.Microcosm)]
    public static class CommonTypeIIFixedNetworkEquipment_External
    {
        //Based on the frequency of the listed tranmit channels and the setting of the radio frequency band, 
        //invalidate the setting of Channel Bandwidth.
        [HostNode("Valid_ItemValue", "TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654")]
        [ReferSet("RadioWide")]
        [ReferSet("FCCNarrowBandingFrequencySplit")]
        [ReferSet("VirtualRadioOptions")]
        [ReferSet("CommonTypeIIFNEOBTChanAssign")]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool ConChannelBandwidthValid(INode self, string index)
        {
            // The band comes from the sibling field, not from the value being validated, so
            // editing the band on the same record can change this result.
            var virtualBandType = self.GetSibling("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            // OBT channel rows are taken from the parent of this field, the same record that holds
            // the bandwidth.
            var obtlist = self.Parent.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;
            // The narrowband split ranges sit under the first RadioWide record, so every call
            // compares against the same split list.
            var fccNBlist = (self.GetRecSetOfTopLevel("RadioWide")[0] as INode)
                .GetChild("FCCNarrowBandingFrequencySplit") as IRecSet;
            
            var optionRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            // Read once before the scan; when false the method returns true at once and neither
            // record set is iterated.
            var isQFCCMandate = (optionRecord.GetField("RadInfoLabtoolQ507G507FCCMANDATE_A38198") as IBoolField).Value;
            // The ID_P_125KHZ bandwidth and the two high bands bypass the scan entirely, so a row
            // overlapping a split still passes when, for example, the band is ID_P_900MHZ.
            if (isQFCCMandate && index != CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key
                    && virtualBandType.Value != CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key
                    && virtualBandType.Value != CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                // Rows are checked in record-set order; an empty OBT set falls through to the
                // final return true.
                foreach (var obt in obtlist)
                {
                    var txEnable = (obt.GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField).Value;
                    // Start and end go through FrequencyConvertBack with the same arguments and
                    // are multiplied by 5, the same transform the split bounds get below, so all
                    // four values compare in one unit.
                    var indexStartFreq = ConstraintUtility.FrequencyConvertBack((obt.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField).Value, 1, false) * 5;
                    var indexEndFreq = ConstraintUtility.FrequencyConvertBack((obt.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField).Value, 1, false) * 5;
                    // Rows with transmit disabled, or whose whole range the exception list
                    // accepts, are skipped without looking at any split.
                    if (txEnable && !ConstraintUtility.FreqRanageIsWithInFCCExceptionRangeList(indexStartFreq, indexEndFreq))
                    {
                        foreach (var fccnb in fccNBlist)
                        {
                            var fccnbEnd = ConstraintUtility.FrequencyConvertBack((fccnb.GetField("RadWideLabtoolFCCNarrowBandEndFrequency_A38271") as IDecimalField).Value, 1, false) * 5;
                            // Inclusive interval overlap: the row overlaps when it starts at or
                            // before the split end and ends at or after the split start. With a
                            // split of 100..200 in converted units, a row 150..250 overlaps, a row
                            // 200..300 overlaps at the shared edge, and a row 201..300 does not.
                            if (indexStartFreq <= fccnbEnd
                                && indexEndFreq >= ConstraintUtility.FrequencyConvertBack((fccnb.GetField("RadWideLabtoolFCCNarrowBandStartFrequency_A38270") as IDecimalField).Value, 1, false) * 5)
                            {
                                // UHF detection runs only once an overlap is found; the dual-band
                                // flag is read only when the secondary band matches, because &&
                                // short-circuits.
                                var primary = (optionRecord.GetField("RadInfoLabtoolPrimaryBands_A23987") as IListField).Value;
                                var second = (optionRecord.GetField("RadInfoLabtoolSecondaryBands_A23988") as IListField).Value;
                                var isUHFDetected = (primary == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00572UHFRANGE2.Key)
                                    || ((second == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00576UHFRANGE2.Key)
                                    && (optionRecord.GetField("RadInfoLabtoolDualBandEnable_A23986") as IBoolField).Value);

                                // An overlap is tolerated only when UHF range 2 is installed, the
                                // selected band is ID_UHF2 and both row edges are at or above
                                // 470000000 in converted units. Any other overlap is an error, so
                                // a row 469999995..470000005 fails because its start is below the
                                // threshold.
                                if (!(isUHFDetected && (virtualBandType.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key) && indexStartFreq >= 470000000 && indexEndFreq >= 470000000))
                                {
                                    // Returning on the first failing overlap leaves later rows and
                                    // splits unexamined, so at most one error is sent per call.
                                    self.SendInvalidError((CPSErrorCodes)600300109);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same check as ConChannelBandwidthValid, tagged 14.00.00 and also referencing
        /// VirtualRadioModel. The behavior differs only in how UHF range 2 detection is derived,
        /// and in deriving it once before the loop instead of inside the overlap branch.
        /// </summary>
        [HostNode("Valid_ItemValue", "TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654")]
        [ReferSet("RadioWide")]
        [ReferSet("FCCNarrowBandingFrequencySplit")]
        [ReferSet("VirtualRadioOptions")]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("CommonTypeIIFNEOBTChanAssign")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool ConChannelBandwidthValid_7155(INode self, string index)
        {
            var virtualBandType = self.GetSibling("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            var obtlist = self.Parent.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;
            var fccNBlist = (self.GetRecSetOfTopLevel("RadioWide")[0] as INode)
                .GetChild("FCCNarrowBandingFrequencySplit") as IRecSet;
            var optionRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions") as IRecord;

            // The model record decides which option fields describe the installed bands.
            var modelRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            var isUHFDetected = false;
            // When UtilityMack.IsFreon returns true, one boolean child of the option record states
            // UHF range 2 directly; otherwise the primary and secondary band lists are matched as
            // in the earlier version.
            if (Common.RadioFeatures.Constraints.UtilityMack.IsFreon(modelRecord))
            {
                isUHFDetected = ((optionRecord as INode).GetChild("RadInfoLabtoolQA00572UHFRange2_A42595") as IBoolField).Value;
            }
            else
            {
                var primary = (optionRecord.GetField("RadInfoLabtoolPrimaryBands_A23987") as IListField).Value;
                var second = (optionRecord.GetField("RadInfoLabtoolSecondaryBands_A23988") as IListField).Value;
                var isdual = (optionRecord.GetField("RadInfoLabtoolDualBandEnable_A23986") as IBoolField).Value;
                // A primary match alone is enough, while a secondary UHF range 2 counts only with
                // dual band enabled.
                isUHFDetected = (primary == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00572UHFRANGE2.Key)
                    || (isdual && (second == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00576UHFRANGE2.Key));
            }

            // From here on the logic matches ConChannelBandwidthValid step for step: the gating
            // conditions, the converted-unit overlap test, the 470000000 threshold and error
            // 600300109.
            var isQFCCMandate = (optionRecord.GetField("RadInfoLabtoolQ507G507FCCMANDATE_A38198") as IBoolField).Value;
            if (isQFCCMandate && index != CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key
                    && virtualBandType.Value != CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key
                    && virtualBandType.Value != CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                foreach (var obt in obtlist)
                {
                    var txEnable = (obt.GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField).Value;
                    var indexStartFreq = ConstraintUtility.FrequencyConvertBack((obt.GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField).Value, 1, false) * 5;
                    var indexEndFreq = ConstraintUtility.FrequencyConvertBack((obt.GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField).Value, 1, false) * 5;
                    if (txEnable && !ConstraintUtility.FreqRanageIsWithInFCCExceptionRangeList(indexStartFreq, indexEndFreq))
                    {
                        foreach (var fccnb in fccNBlist)
                        {
                            var fccnbEnd = ConstraintUtility.FrequencyConvertBack((fccnb.GetField("RadWideLabtoolFCCNarrowBandEndFrequency_A38271") as IDecimalField).Value, 1, false) * 5;
                            if (indexStartFreq <= fccnbEnd
                                && indexEndFreq >= ConstraintUtility.FrequencyConvertBack((fccnb.GetField("RadWideLabtoolFCCNarrowBandStartFrequency_A38270") as IDecimalField).Value, 1, false) * 5)
                            {
                                // isUHFDetected was fixed before the loop, so every overlapping
                                // row is judged against the same detection result.
                                if (!(isUHFDetected
                                    && (virtualBandType.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
                                    && indexStartFreq >= 470000000 && indexEndFreq >= 470000000))
                                {
                                    self.SendInvalidError((CPSErrorCodes)600300109);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts the chosen Type II band in two cases. The option record may list it as primary,
        /// or as secondary with dual band enabled. Or the first RadioWide record may both allow
        /// invalid frequencies and mark that band as used in the codeplug. Each rejected band sends
        /// its own error code, and a value matching none of the five known keys sends the generic
        /// PS_FML0134TRNTYPE4_Value code.
        /// </summary>
        [HostNode("Valid_ItemValue", "TrkSysGeneralTypeIIFrequencyBand_A12491")]
        [ReferSet("RadioWide")]
        [ReferSet("VirtualRadioOptions")]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool conValidateTypeIIFreqBand(INode self, string value)
        {
            var optionRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            var radioWideSingles = self.GetRecSetOfTopLevel("RadioWide");
            // Only the first RadioWide record is consulted for the frequency-range flags.
            var radioWideSingle = radioWideSingles[0];

            // Band lists and the dual flag come from the radio option record, while the usage and
            // allow-invalid flags come from RadioWide.
            var primaryBands = optionRecord.GetField("RadInfoLabtoolPrimaryBands_A23987") as IListField;
            var secondBands = optionRecord.GetField("RadInfoLabtoolSecondaryBands_A23988") as IListField;
            var isdual = optionRecord.GetField("RadInfoLabtoolDualBandEnable_A23986") as IBoolField;
            // The allow-invalid flag works only together with the per-band usage flag; on its own
            // it accepts nothing.
            var isFrequencyRangesAllow = radioWideSingle.GetField("RadInfoFrequencyRangesAllowInvalidFrequencies_A12493") as IBoolField;
            var isVHFRange = radioWideSingle.GetField("RadInfoFrequencyRangesVHFUsedinCodeplug_A8481") as IBoolField;
            var isUHFRange1 = radioWideSingle.GetField("RadInfoFrequencyRangesUHF1UsedinCodeplug_A8504") as IBoolField;
            var isUHFRange2 = radioWideSingle.GetField("RadInfoFrequencyRangesUHF2UsedinCodeplug_A8507") as IBoolField;
            var is7800MHzRange = radioWideSingle.GetField("RadInfoFrequencyRanges7800MHzUsedinCodeplug_A8512") as IBoolField;
            var is900MHzRange = radioWideSingle.GetField("RadInfoFrequencyRanges900MHzUsedinCodeplug_A8516") as IBoolField;

            //based on the option band.
            if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
            {
                // VHF accepts either of two primary keys or either of two secondary keys, the
                // secondary ones only with the dual flag set.
                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00570VHF.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_GA00307VHFHP.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00574VHF.Key) && isdual.Value)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_GA00309VHFHP.Key) && isdual.Value)
                    || (isFrequencyRangesAllow.Value && isVHFRange.Value))
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_VHF);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
            {
                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00571UHFRANGE1.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_GA00342UHFR1HP.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00575UHFRANGE1.Key) && isdual.Value)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_GA00344UHFR1HP.Key) && isdual.Value)
                    || (isFrequencyRangesAllow.Value && isUHFRange1.Value))
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_UFH1);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                // UHF range 2 accepts a single primary key and a single secondary key, the
                // secondary again requiring the dual flag.
                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00572UHFRANGE2.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00576UHFRANGE2.Key) && isdual.Value)
                    || (isFrequencyRangesAllow.Value && isUHFRange2.Value))
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_UFH2);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA005697800MHZ.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA005737800MHZ.Key) && isdual.Value)
                    || (isFrequencyRangesAllow.Value && is7800MHzRange.Value))
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_800MHZ);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                // The 900 MHz band checks only the primary list, with no secondary-band path;
                // otherwise only the allow-invalid override plus the 900 MHz usage flag accepts
                // it.
                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA03056900MHZ.Key)

                    || (isFrequencyRangesAllow.Value
                    && is900MHzRange.Value))
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_900MHZ);
                    return false;
                }
            }
            // Reached for any value equal to none of the five band keys.
            self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value);
            return false;
        }

        /// <summary>
        /// Band check for ProductCPVersion 14.00.00-16.00.00. It first reduces the option record to
        /// flags, then tests the chosen band against one flag plus the same allow-invalid override.
        /// The mapping is band7155 for VHF, band7195 for UHF1, is800 for UHF2, is900 for the
        /// 700/800 key and modelIsDual for the 900 key.
        /// </summary>
        [HostNode("Valid_ItemValue", "TrkSysGeneralTypeIIFrequencyBand_A12491")]
        [ReferSet("RadioWide")]
        [ReferSet("VirtualRadioOptions")]
        [ReferSet("VirtualRadioModel")]
        [ProductCPVersion(Version = "14.00.00-16.00.00")]
        public static bool conValidateTypeIIFreqBand_7155(INode self, string value)
        {
            var optionRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            var radioWideSingles = self.GetRecSetOfTopLevel("RadioWide");
            var radioWideSingle = radioWideSingles[0];

            var primaryBands = optionRecord.GetField("RadInfoLabtoolPrimaryBands_A23987") as IListField;
            var secondBands = optionRecord.GetField("RadInfoLabtoolSecondaryBands_A23988") as IListField;
            var isdual = optionRecord.GetField("RadInfoLabtoolDualBandEnable_A23986") as IBoolField;
            var isFrequencyRangesAllow = radioWideSingle.GetField("RadInfoFrequencyRangesAllowInvalidFrequencies_A12493") as IBoolField;
            var isVHFRange = radioWideSingle.GetField("RadInfoFrequencyRangesVHFUsedinCodeplug_A8481") as IBoolField;
            var isUHFRange1 = radioWideSingle.GetField("RadInfoFrequencyRangesUHF1UsedinCodeplug_A8504") as IBoolField;
            var isUHFRange2 = radioWideSingle.GetField("RadInfoFrequencyRangesUHF2UsedinCodeplug_A8507") as IBoolField;
            var is7800MHzRange = radioWideSingle.GetField("RadInfoFrequencyRanges7800MHzUsedinCodeplug_A8512") as IBoolField;
            var is900MHzRange = radioWideSingle.GetField("RadInfoFrequencyRanges900MHzUsedinCodeplug_A8516") as IBoolField;

            // All flags start false, so any flag neither branch sets leaves its band passable only
            // through the override.
            bool band7155 = false;
            bool band7195 = false;
            bool is800 = false;
            bool is900 = false;
            bool isFreon = false;
            bool modelIsDual = false;

            // A missing model record leaves isFreon false, so the primary/secondary band matching
            // is used.
            var s_sw_setting = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            if (s_sw_setting != null)
            {
                isFreon = (s_sw_setting.GetField("RadioInfoGeneralIsFreon") as IBoolField).Value;
            }

            if (isFreon)
            {
                // In this branch each band comes from its own option field instead of the primary
                // and secondary lists, and the dual-band flag is not consulted.
                band7155 = (optionRecord.GetField("RadInfoLabtoolQA00570VHF_A37151") as IBoolField).Value;
                band7195 = (optionRecord.GetField("RadInfoLabtoolQA00571UHFRange1_A42594") as IBoolField).Value;
                is800 = ((optionRecord.GetField("RadInfoLabtoolQA00572UHFRange2_A42595") as IBoolField).Value);
                // The 700/800 flag is set only when this list field equals the ID_7800MHZ key; any
                // other list value leaves it false.
                if ((optionRecord.GetField("RadInfoLabtoolQA00569_7800MHZ_A42596") as IListField).Value ==
                    RadInfoLabtoolQA00569_7800MHZ_A42596_Lov.ID_7800MHZ.Key)
                {
                    is900 = true;
                }
            }
            else
            {
                // These VHF and UHF1 rules repeat those of conValidateTypeIIFreqBand, including
                // the dual requirement on secondary keys.
                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00570VHF.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_GA00307VHFHP.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00574VHF.Key) && isdual.Value)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_GA00309VHFHP.Key) && isdual.Value))
                {
                    band7155 = true;
                }

                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00571UHFRANGE1.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_GA00342UHFR1HP.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00575UHFRANGE1.Key) && isdual.Value)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_GA00344UHFR1HP.Key) && isdual.Value))
                {
                    band7195 = true;
                }

                is800 =
                    (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00572UHFRANGE2.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00576UHFRANGE2.Key) && isdual.Value);

                // Unlike the earlier version, primary QA048328900MHZ also makes the 700/800 key
                // valid.
                is900 =
                    (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA005697800MHZ.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA048328900MHZ.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA005737800MHZ.Key) && isdual.Value);

                // True for primary QA03056900MHZ or QA048328900MHZ. Primary QA048328900MHZ makes
                // both the 700/800 and the 900 keys valid. Primary QA03056900MHZ makes only the
                // 900 key valid unless the 700/800 override applies.
                modelIsDual =
                    (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA03056900MHZ.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA048328900MHZ.Key);

            }

            if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
            {
                if (band7155
                    || (isFrequencyRangesAllow.Value && isVHFRange.Value)
                    )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_VHF);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
            {
                if (band7195
                    || (isFrequencyRangesAllow.Value && isUHFRange1.Value)
                    )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_UFH1);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                if (is800
                    || (isFrequencyRangesAllow.Value && isUHFRange2.Value)
                   )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_UFH2);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                if (is900
                    || (isFrequencyRangesAllow.Value && is7800MHzRange.Value)
                    )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_800MHZ);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                // In the IsFreon branch modelIsDual is never set, so there the 900 key passes only
                // through the allow-invalid override.
                if (modelIsDual
                    || (isFrequencyRangesAllow.Value && is900MHzRange.Value)
                   )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_900MHZ);
                    return false;
                }
            }
            // Reached for any value equal to none of the five band keys.
            self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value);
            return false;
        }

        /// <summary>
        /// Band check for ProductCPVersion 16.00.00. It matches conValidateTypeIIFreqBand_7155
        /// except that the IsFreon branch also reads the 900 MHz enable option into modelIsDual, so
        /// those models can accept the 900 key without the override.
        /// </summary>
        [HostNode("Valid_ItemValue", "TrkSysGeneralTypeIIFrequencyBand_A12491")]
        [ReferSet("RadioWide")]
        [ReferSet("VirtualRadioOptions")]
        [ReferSet("VirtualRadioModel")]
        [ProductCPVersion(Version = "16.00.00")]
        public static bool conValidateTypeIIFreqBand_7175(INode self, string value)
        {
            var optionRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            var radioWideSingles = self.GetRecSetOfTopLevel("RadioWide");
            var radioWideSingle = radioWideSingles[0];

            var primaryBands = optionRecord.GetField("RadInfoLabtoolPrimaryBands_A23987") as IListField;
            var secondBands = optionRecord.GetField("RadInfoLabtoolSecondaryBands_A23988") as IListField;
            var isdual = optionRecord.GetField("RadInfoLabtoolDualBandEnable_A23986") as IBoolField;
            var isFrequencyRangesAllow = radioWideSingle.GetField("RadInfoFrequencyRangesAllowInvalidFrequencies_A12493") as IBoolField;
            var isVHFRange = radioWideSingle.GetField("RadInfoFrequencyRangesVHFUsedinCodeplug_A8481") as IBoolField;
            var isUHFRange1 = radioWideSingle.GetField("RadInfoFrequencyRangesUHF1UsedinCodeplug_A8504") as IBoolField;
            var isUHFRange2 = radioWideSingle.GetField("RadInfoFrequencyRangesUHF2UsedinCodeplug_A8507") as IBoolField;
            var is7800MHzRange = radioWideSingle.GetField("RadInfoFrequencyRanges7800MHzUsedinCodeplug_A8512") as IBoolField;
            var is900MHzRange = radioWideSingle.GetField("RadInfoFrequencyRanges900MHzUsedinCodeplug_A8516") as IBoolField;

            bool band7155 = false;
            bool band7195 = false;
            bool is800 = false;
            bool is900 = false;
            bool isFreon = false;
            bool modelIsDual = false;

            // A null model record again keeps the primary/secondary matching path.
            var s_sw_setting = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            if (s_sw_setting != null)
            {
                isFreon = (s_sw_setting.GetField("RadioInfoGeneralIsFreon") as IBoolField).Value;
            }

            if (isFreon)
            {
                band7155 = (optionRecord.GetField("RadInfoLabtoolQA00570VHF_A37151") as IBoolField).Value;
                band7195 = (optionRecord.GetField("RadInfoLabtoolQA00571UHFRange1_A42594") as IBoolField).Value;
                is800 = ((optionRecord.GetField("RadInfoLabtoolQA00572UHFRange2_A42595") as IBoolField).Value);
                modelIsDual = ((optionRecord.GetField("RadInfoLabtool900MHzEnable_A42570") as IBoolField).Value);
                if ((optionRecord.GetField("RadInfoLabtoolQA00569_7800MHZ_A42596") as IListField).Value ==
                    RadInfoLabtoolQA00569_7800MHZ_A42596_Lov.ID_7800MHZ.Key)
                {
                    is900 = true;
                }
            }
            else
            {

                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00570VHF.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_GA00307VHFHP.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00574VHF.Key) && isdual.Value)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_GA00309VHFHP.Key) && isdual.Value))
                {
                    band7155 = true;
                }

                if ((primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00571UHFRANGE1.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_GA00342UHFR1HP.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00575UHFRANGE1.Key) && isdual.Value)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_GA00344UHFR1HP.Key) && isdual.Value))
                {
                    band7195 = true;
                }

                is800 =
                    (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA00572UHFRANGE2.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA00576UHFRANGE2.Key) && isdual.Value);

                // Non-IsFreon flags are derived exactly as in conValidateTypeIIFreqBand_7155,
                // including 700/800 for primary QA048328900MHZ.
                is900 =
                    (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA005697800MHZ.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA048328900MHZ.Key)
                    || ((secondBands.Value == RadInfoLabtoolSecondaryBands_A23988_Lov.ID_QA005737800MHZ.Key) && isdual.Value);

                modelIsDual =
                    (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA03056900MHZ.Key)
                    || (primaryBands.Value == RadInfoLabtoolPrimaryBands_A23987_Lov.ID_QA048328900MHZ.Key);
            }

            if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
            {
                if (band7155
                    || (isFrequencyRangesAllow.Value && isVHFRange.Value))
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_VHF);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
            {
                if (band7195
                    || (isFrequencyRangesAllow.Value && isUHFRange1.Value)
                    )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_UFH1);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key)
            {
                if (is800
                    || (isFrequencyRangesAllow.Value && isUHFRange2.Value)
                    )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_UFH2);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                if (is900
                    || (isFrequencyRangesAllow.Value && is7800MHzRange.Value)
                    )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_800MHZ);
                    return false;
                }
            }
            else if (value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                if (modelIsDual
                    || (isFrequencyRangesAllow.Value && is900MHzRange.Value)
                    )
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value_900MHZ);
                    return false;
                }
            }

            // Reached for any value equal to none of the five band keys.
            self.SendInvalidError(CPSErrorCodes.PS_FML0134TRNTYPE4_Value);
            return false;
        }

        /// <summary>
        /// Applicability rule for the adaptive power field. It asks the parent record for its refer
        /// fields in the CommonTypeIITrunkingSystem set. It reports not applicable only when at
        /// least one exists and the first one's owning record has a transmit power level other than
        /// ID_HIGH.
        /// </summary>
        [HostNode("Applicable", "TrkSysDigitalAdaptivePower_A7509")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        public static bool ConTrkSysTxPwrSelIsHigh(INode self)
        {
            IList<IRefField> trkList = (self.Parent as IRecord).ListAllReferFieldsInSet("CommonTypeIITrunkingSystem");
            // With no references the field stays applicable. With several, only the first is
            // checked, so a first at ID_HIGH and a second at a lower level still returns true.
            if (trkList.Any() &&
                ((trkList[0].Parent as IRecord).GetField("TrkSysFeaturesTxPowerLevel_A9557") as IListField).Value !=
                CommonTrkSysFeaturesTxPowerLevel_A9557_Lov.ID_HIGH.Key)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passive setter limited by its attribute to the PWS_SPS product family. It overwrites its
        /// own boolean with what ASKControl_Internal.IsPermissionGranted returns for the sibling
        /// system ID field, so any value set by hand is replaced each time it runs.
        /// </summary>
        [HostNode("PassiveValueSetter", "TrkSysGeneralSystemKeyPresent_A9241")]
        [ReferSet("Radios")]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("VirtualRadioOptions")]
        [ProductCPVersion(Product = ProductFamily.PWS_SPS)]
        public static void ConUpdateSystemKeyPresentValue(INode self)
        {
            var option_stk = self as IBoolField;
            var sv_id = self.GetSibling("TrkSysGeneralSystemID_A9239") as IIntegerField;
            option_stk.Value = ASKControl_Internal.IsPermissionGranted(sv_id);
        }
    }
}
