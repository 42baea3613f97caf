using System;
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Common.RadioFeatures.Consts;
using ASTRO.RadioFeatures.Constraints.Utility;
using Common.RadioFeatures.Constraints.Utility;
using Pritatro.Common.CustomException;
using ASTRO.RadioFeatures.Consts;

namespace Common.RadioFeatures.Constraints.CommonTypeIITrunkingPersonality
{
	/// <summary>
	///  External part of CommonTypeIITrunkingPersonality
	/// </summary>
	[ConstraintSettingClass("CommonTypeIITrunkingPersonality", ConstraintLevel.RF)]
	public static class CommonTypeIITrunkingPersonality_External
	{
		/// <summary>
		/// Constraint of CommonTrkPerGeneralSecondaryFailsoft CommonTrkPerGeneralSecondaryRxFrequency  CommonTrkPerGeneralSecondaryRxFrequency:
		/// Only when the Failsoft type is secondary then TrkPerGeneralSecondaryFailsoft will be applicable.
		/// Only if the Dynamic Failsoft type is secondary then TrkPerGeneralSecondaryRxFrequency will be applicable. Only show when coverage type is not Smartzone or SZ+OmniLink.
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerGeneralSecondaryRxFrequencyMHz_A8904")]
		[HostNode("Applicable", "TrkPerGeneralSecondaryFailsoft_A19991")]
		[HostNode("Applicable", "TrkPerGeneralRxFrequencyMHz_A8910")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool Con2ndFsEnableAndTypeIIAndFsTypeIsPersonalityAndCoverageTypeNotSmartZone_External(INode self)
		{
            // Applicability follows the chain from the sibling system reference to that system's
            // fixed network equipment record to its coverage type. SelRecord is null when the
            // reference has nothing selected, and each null link lets the field stay applicable.
            IRecord rec = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
            // With no system selected there is no coverage to compare, so control drops to the
            // final return true.
            if (rec != null)
            {
                IRecord fixedNetworkEquiment = (rec.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
                if (fixedNetworkEquiment != null)
                {
                    var coverageType = fixedNetworkEquiment.GetField("TrkSysGeneralCoverageType_A7782") as IListField;
                    // Returns false (not applicable) only for the ID_SMARTZONE_1 or
                    // ID_SMARTZONEOMNILINK coverage values. Every other coverage value returns
                    // true, so all three hosted fields appear together or are hidden together.
                    return !(coverageType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key || coverageType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key);
                }
            }
			// Reached when either the system or its equipment reference is empty.
			return true;
		}

		/// <summary>
		/// Constraint of CommonTrkPerGeneralFailsoft CommonTrkPerGeneralRxFrequency  CommonTrkPerGeneralSecondaryRxFrequency  :
		/// User shall choose a valid Rx Frequency.
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Valid", "TrkPerGeneralSecondaryRxFrequencyMHz_A8904")]
		[HostNode("Valid", "TrkPerGeneralRxFrequencyMHz_A8910")]
		[HostNode("Valid", "TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582")]
		[HostNode("Valid", "TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895")]
        [ReferSet("CommonTypeIITrunkingSystem")]
		[ReferSet("RadioWide")]
		[ReferSet("RxFrequencySplit")]
		[ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "-14.00.00")]
		public static bool conTypeIIFailsoftSecRxFreqIsValid(INode self)
		{
			// One validator serves four Rx frequency fields and checks two layers in order. First
			// it asks whether the radio's enabled Rx bands accept the value at all, and then
			// whether the value fits the band plan of the linked equipment. A failure in the first
			// layer sends an _Invalid code and a failure in the second sends an _Invalid2 code, in
			// each case chosen by the hosted field's name.
			IRecord systemRecord = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
			if (systemRecord == null)
			{
				// With no system selected there is nothing to validate against, so the value
				// passes without either band check.
				return true;
			}
			// Only the first RadioWide record is used; it supplies both the open-frequency flag
			// and the Rx split rows used below.
			IRecord radioWide = self.GetRecSetOfTopLevel("RadioWide")[0];
			var bandForCustomer = radioWide.GetField("RadInfoFrequencyRangesOpenFrequency_A22699") as IBoolField;

			// When the open-frequency flag is set, any value is accepted and both layers are
			// skipped.
			if (bandForCustomer.Value)
			{
				return true;
			}
			IRecord virtualRadioOptions = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
			IRecSet frequencySplitRecSet = radioWide.GetChild("RxFrequencySplit") as IRecSet;
			// Every value compared in this method, the candidate and each start and end bound,
			// goes through the same FrequencyConvertBack(value, 1, false) * 5 conversion. The
			// comparisons and the modulo steps below therefore work on one integer scale.
			int Rxfrequency = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1, false) * 5;
			// First layer. The utility decides from the options record, RadioWide and the Rx split
			// rows whether the value lies in an enabled band. The null fifth argument is where the
			// version-14 variant passes its VirtualRadioModel record.
			if (!ConstraintUtility.IsRxFrequencyBandEnabled(Rxfrequency, virtualRadioOptions, radioWide, frequencySplitRecSet, null, false))
			{
				// The four name tests only pick the error code. A hosted field whose name matched
				// none of them would still return false, just without a message.
				if (self.Name == "TrkPerGeneralSecondaryRxFrequencyMHz_A8904")
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralSecondaryRxFrequencyMHz_A8904_Invalid);
				}
				if (self.Name == "TrkPerGeneralRxFrequencyMHz_A8910")
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRxFrequencyMHz_A8910_Invalid);
				}
				if (self.Name == "TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582")
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582_Invalid);
				}
				if (self.Name == "TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895")
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895_Invalid);
				}
				return false;
			}
			//after pass the check from software options,need to check from frequency band
			IRecord TrkSysFixedNetworkEquipmentRecord = (systemRecord.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
			// Without an equipment record the band plan is unknown, so a value that cleared the
			// first layer passes.
			if (TrkSysFixedNetworkEquipmentRecord == null)
			{
				return true;
			}
			IListField frequencyBandField = TrkSysFixedNetworkEquipmentRecord.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
			// On the 700/800 band the value must fall in a split row named 700M or 800M. The 700M
			// test excludes both ends and needs a multiple of 6250; the 800M test includes its
			// start, excludes its end and needs a multiple of 12500. Example: for an 800M row
			// spanning 1000000 to 2000000 after conversion, 1000000 passes; 1006250 fails the
			// 12500 step, but would pass a 700M row with the same bounds.
			if (frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
			{
				// Returns on the first matching row, and rows with other names are skipped. If
				// none match, the later band tests cannot apply to this band value, so control
				// reaches the _Invalid2 errors.
				foreach (IRecord range in frequencySplitRecSet)
				{
					if ((range.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key
						&& Rxfrequency > ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5
						&& Rxfrequency < ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5
						&& Rxfrequency % 6250 == 0)
					{
						return true;
					}
					if ((range.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key
						&& Rxfrequency >= ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5
						&& Rxfrequency < ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5
						&& Rxfrequency % 12500 == 0)
					{
						return true;
					}
				}
			}
			// The 900 band uses only rows named 900M, with both ends excluded and a step of 12500.
			if (frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
			{
				foreach (IRecord range in frequencySplitRecSet)
				{
					if ((range.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key
						&& Rxfrequency > ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5
						&& Rxfrequency < ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5
						&& Rxfrequency % 12500 == 0)
					{
						return true;
					}
				}
			}
			// For UHF1, UHF2 and VHF the Rx split rows are not consulted. Instead the value must
			// sit on the channel grid of an enabled row in the equipment's
			// CommonTypeIIFNEOBTChanAssign set.
			if (frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key
				|| frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key
				|| frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
			{
				IRecSet OBTChanAssignRecSet = TrkSysFixedNetworkEquipmentRecord.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;
				foreach (IRecord rangeRecord in OBTChanAssignRecSet)
				{
					IBoolField enable = rangeRecord.GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
					// The range bounds use the same conversion as Rxfrequency, so the subtraction
					// in the grid test stays on one scale.
					int rangeMin = ConstraintUtility.FrequencyConvertBack((rangeRecord.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField).Value, 1, false) * 5;
					int rangeMax = ConstraintUtility.FrequencyConvertBack((rangeRecord.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField).Value, 1, false) * 5;
					IListField spacingList = rangeRecord.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;
					// Maps the selected spacing string back to its stored numeric value; that
					// number times 5 becomes the grid step.
					int spacing = spacingList.ValueChoiceMap.FindCPValueByStringValue(spacingList.Value);
					// Accepts an enabled row whose inclusive range holds the value at a whole
					// number of steps above rangeMin. Example: rangeMin 1000, rangeMax 2000 and
					// spacing 5 give a step of 25, so 1050 passes, 1060 fails and 2000 passes. A
					// row whose enable flag is false is never matched, whatever its range.
					if (enable.Value && Rxfrequency >= rangeMin && Rxfrequency <= rangeMax && (Rxfrequency - rangeMin) % (spacing * 5) == 0)
					{
						return true;
					}
				}
			}
			// Second-layer failure: the value lies in an enabled radio band but not on the
			// equipment's band plan.
			if (self.Name == "TrkPerGeneralSecondaryRxFrequencyMHz_A8904")
			{
				self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralSecondaryRxFrequencyMHz_A8904_Invalid2);
			}
			if (self.Name == "TrkPerGeneralRxFrequencyMHz_A8910")
			{
				self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRxFrequencyMHz_A8910_Invalid2);
			}
			if (self.Name == "TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582")
			{
				self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582_Invalid2);
			}
			if (self.Name == "TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895")
			{
				self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895_Invalid2);
			}
			// Also reached when the equipment band is none of the five values handled above; in
			// that case no value can pass the second layer.
			return false;
		}

        /// <summary>
        ///  For R14, 7800MHz not working with FNE,only for R13 internal
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [HostNode("Valid", "TrkPerGeneralSecondaryRxFrequencyMHz_A8904")]
        [HostNode("Valid", "TrkPerGeneralRxFrequencyMHz_A8910")]
        [HostNode("Valid", "TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582")]
        [HostNode("Valid", "TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("RadioWide")]
        [ReferSet("RxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conTypeIIFailsoftSecRxFreqIsValid_7155(INode self)
        {
            // Same two-layer check as conTypeIIFailsoftSecRxFreqIsValid, with two differences. The
            // VirtualRadioModel record is also passed to the first-layer band test, and on the
            // 700/800 band the 700M rows count only when Is7800MHzUsedinCodeplug reports true.
            IRecord systemRecord = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
            if (systemRecord == null)
            {
                // An unselected system passes immediately, as in the earlier version.
                return true;
            }
            IRecord radioWide = self.GetRecSetOfTopLevel("RadioWide")[0];
            var bandForCustomer = radioWide.GetField("RadInfoFrequencyRangesOpenFrequency_A22699") as IBoolField;
            if (bandForCustomer.Value)
            {
                // The open-frequency flag on RadioWide bypasses all band checks here too.
                return true;
            }
            IRecord virtualRadioOptions = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");
            // The model record is fetched only to be handed to IsRxFrequencyBandEnabled.
            IRecord virtualRadioModel = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            IRecSet frequencySplitRecSet = radioWide.GetChild("RxFrequencySplit") as IRecSet;
            // Same integer scale as the earlier version; all bounds below are converted
            // identically.
            int Rxfrequency = ConstraintUtility.FrequencyConvertBack((self as IDecimalField).Value, 1, false) * 5;
            // First layer. Unlike the earlier version, the model record is passed in place of
            // null.
            if (!ConstraintUtility.IsRxFrequencyBandEnabled(Rxfrequency, virtualRadioOptions, radioWide, frequencySplitRecSet, virtualRadioModel, false))
            {
                // Error code selection by field name, identical to the earlier version's
                // first-layer failure.
                if (self.Name == "TrkPerGeneralSecondaryRxFrequencyMHz_A8904")
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralSecondaryRxFrequencyMHz_A8904_Invalid);
                }
                if (self.Name == "TrkPerGeneralRxFrequencyMHz_A8910")
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRxFrequencyMHz_A8910_Invalid);
                }
                if (self.Name == "TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582")
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582_Invalid);
                }
                if (self.Name == "TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895")
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895_Invalid);
                }
                return false;
            }
            //after pass the check from software options,need to check from frequency band
            IRecord TrkSysFixedNetworkEquipmentRecord = (systemRecord.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
            // A missing equipment record accepts any value that cleared the first layer.
            if (TrkSysFixedNetworkEquipmentRecord == null)
            {
                return true;
            }
            IListField frequencyBandField = TrkSysFixedNetworkEquipmentRecord.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            // Evaluated once before the loop. It decides whether the 700M rows can match at all.
            bool enable7800M = CommonTypeIIConstraintUtility.Is7800MHzUsedinCodeplug(self);

            if (frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
            {
                foreach (IRecord range in frequencySplitRecSet)
                {
                    // When enable7800M is false, rows named 700M or 700M_1 never accept a value,
                    // so on the 700/800 band only 800M rows can validate it. When it is true, both
                    // 700M names use exclusive bounds and the 6250 step.
                    if (enable7800M)
                    {
                        var listvalue = (range.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value;
                        // Accepts the ID_P_700M_1 name as well as ID_P_700M, which the earlier
                        // version does not check here.
                        if (listvalue == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key || listvalue == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M_1.Key)
                        {
                            if (Rxfrequency > ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5
                            && Rxfrequency < ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5
                            && Rxfrequency % 6250 == 0)
                            {
                                return true;
                            }
                        }
                    }
                    // The 800M test does not depend on enable7800M and keeps its inclusive start
                    // and 12500 step.
                    if ((range.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key
                        && Rxfrequency >= ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5
                        && Rxfrequency < ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5
                        && Rxfrequency % 12500 == 0)
                    {
                        return true;
                    }
                }
            }
            // The 900 band test is unchanged from the earlier version.
            if (frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key)
            {
                foreach (IRecord range in frequencySplitRecSet)
                {
                    if ((range.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField).Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key
                        && Rxfrequency > ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5
                        && Rxfrequency < ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5
                        && Rxfrequency % 12500 == 0)
                    {
                        return true;
                    }
                }
            }
            // UHF1, UHF2 and VHF use the equipment channel assignment grid, as in the earlier
            // version.
            if (frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key
                || frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key
                || frequencyBandField.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
            {
                IRecSet OBTChanAssignRecSet = TrkSysFixedNetworkEquipmentRecord.GetChild("CommonTypeIIFNEOBTChanAssign") as IRecSet;
                foreach (IRecord rangeRecord in OBTChanAssignRecSet)
                {
                    IBoolField enable = rangeRecord.GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                    int rangeMin = ConstraintUtility.FrequencyConvertBack((rangeRecord.GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField).Value, 1, false) * 5;
                    int rangeMax = ConstraintUtility.FrequencyConvertBack((rangeRecord.GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField).Value, 1, false) * 5;
                    IListField spacingList = rangeRecord.GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField;
                    int spacing = spacingList.ValueChoiceMap.FindCPValueByStringValue(spacingList.Value);
                    // A value passes when its enabled row's inclusive range holds it and (value −
                    // rangeMin) is a multiple of spacing × 5.
                    if (enable.Value && Rxfrequency >= rangeMin && Rxfrequency <= rangeMax && (Rxfrequency - rangeMin) % (spacing * 5) == 0)
                    {
                        return true;
                    }
                }
            }
            // Second-layer failure codes, chosen by field name exactly as before.
            if (self.Name == "TrkPerGeneralSecondaryRxFrequencyMHz_A8904")
            {
                self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralSecondaryRxFrequencyMHz_A8904_Invalid2);
            }
            if (self.Name == "TrkPerGeneralRxFrequencyMHz_A8910")
            {
                self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRxFrequencyMHz_A8910_Invalid2);
            }
            if (self.Name == "TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582")
            {
                self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582_Invalid2);
            }
            if (self.Name == "TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895")
            {
                self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895_Invalid2);
            }
            return false;
        }

		/// <summary>
		/// Constraint of CommonTrkPerGeneralFailsoft CommonTrkPerGeneralSecondaryTxFrequency  :
		/// User shall choose a valid Tx Frequency
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Valid", "TrkPerGeneralSecondaryTxFrequencyMHz_A12902")]
		[ReferSet("RadioWide")]
		[ReferSet("TxFrequencySplit")]
		[ReferSet("VirtualRadioOptions", Optional=true)]
        [ReferSet("CommonTypeIITrunkingSystem")]
		[ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "-14.00.00")]
		public static bool conTypeIIFailsoftSecTxFreqIsValid(INode self)
		{
			IDecimalField rxFrequency = self.GetSibling("TrkPerGeneralSecondaryRxFrequencyMHz_A8904") as IDecimalField;
			// Tx validity is delegated to the shared utility, paired with the secondary Rx sibling
			// so that Tx can be checked against the Rx value; the third argument is null.
			return Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid(self, rxFrequency, null);
		}

        /// <summary>
        /// MR14.0 does not support 7800MHz in FNE mode.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [HostNode("Valid", "TrkPerGeneralSecondaryTxFrequencyMHz_A12902")]
        [ReferSet("RadioWide")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conTypeIIFailsoftSecTxFreqIsValid_7155(INode self)
        {
            IDecimalField rxFrequency = self.GetSibling("TrkPerGeneralSecondaryRxFrequencyMHz_A8904") as IDecimalField;
            // Same pairing as conTypeIIFailsoftSecTxFreqIsValid, but routed to the _7155 utility
            // method, which the ProductCPVersion "14.00.00" entries in this class use throughout.
            return Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid_7155(self, rxFrequency, null);
        }

        /// <summary>
        /// Constraint of CommonTrkPerGeneralFailsoft CommonTrkPerGeneralTxFrequency  :
        /// User shall choose a valid Tx Frequency
        /// </summary>
        /// <param name="self"></param>
        ///  
        [HostNode("Valid", "TrkPerGeneralTxFrequencyMHz_A9413")]
        [ReferSet("RadioWide")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool conTypeIIFailsoftTxFreqIsValid(INode self)
        {
            IDecimalField rxFrequency = self.GetSibling("TrkPerGeneralRxFrequencyMHz_A8910") as IDecimalField;
            // Primary Tx validity uses the primary Rx sibling; otherwise it is identical to the
            // secondary case.
            return Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid(self, rxFrequency, null);
        }

        /// <summary>
        /// MR14.0 does not support 7800MHz in FNE mode.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [HostNode("Valid", "TrkPerGeneralTxFrequencyMHz_A9413")]
        [ReferSet("RadioWide")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conTypeIIFailsoftTxFreqIsValid_7155(INode self)
        {
            IDecimalField rxFrequency = self.GetSibling("TrkPerGeneralRxFrequencyMHz_A8910") as IDecimalField;
            // Primary Tx validity for ProductCPVersion "14.00.00", delegated to the _7155 utility
            // method.
            return Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid_7155(self, rxFrequency, null);
        }

        /// <summary>
        /// Key select and secure/clear strapping are applicable only when the secure operation is hardware
        /// </summary>
        /// <param name="self"></param>
        [HostNode("Applicable", "TrkEmerProfGeneralKeySelect_A8970")]
        [HostNode("Applicable", "TrkEmerProfGeneralSecureClearStrapping_A9092")]
        [HostNode("Applicable", "TrkPerAnnouncementGroupAGSecureClearStrapping_A9089")]
        [ReferSet("SecureWide")]
        public static bool conTgKeyApplicable_External(INode self)
        {
            // Reads the first SecureWide record. The key select and strapping fields are
            // applicable only for the ID_HARDWARE secure operation, so any other value hides them.
            IListField secureOperation = self.GetRecSetOfTopLevel("SecureWide")[0].GetField("SecWideGeneralSecureOperation_A9067") as IListField;
            return secureOperation.Value == SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Key;
        }

        /// <summary>
        /// A non-clear secure strapping is invalid for an analog emergency when the system channel bandwidth is 12.5kHz
        /// </summary>
        /// <param name="self"></param>
        /// <param name="itemValue"></param>
        [HostNode("Valid_ItemValue", "TrkEmerProfGeneralSecureClearStrapping_A9092")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool conValidateRevertSecureStrapping(INode self, string itemValue)
        {
            // Checks a candidate strapping value before it is stored. Only a non-clear value can
            // fail, and only when both the system and its equipment are selected.
            IRecord systemRecord = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
            if (systemRecord != null)
            {
                IRecord fixedNetworkEquipment = (systemRecord.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
                // Short-circuit: a clear candidate skips the bandwidth and voice type lookups
                // entirely.
                if (fixedNetworkEquipment != null && itemValue != CommonTrkEmerProfGeneralSecureClearStrapping_A9092_Lov.ID_CLEAR.Key)
                {
                    IListField bandwidthField = fixedNetworkEquipment.GetField("TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654") as IListField;
                    IListField voiceSignalType = self.GetSibling("TrkEmerProfGeneralVoiceSignalType_A7500") as IListField;
                    // Rejects the candidate only when the equipment bandwidth is ID_P_125KHZ and
                    // the sibling emergency voice type is analog. Any other bandwidth, or a
                    // non-analog voice type, lets it pass.
                    if (bandwidthField.Value == CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key
                        && voiceSignalType.Value == CommonTrkEmerProfGeneralVoiceSignalType_A7500_Lov.ID_ANALOG.Key)
                    {
                        self.SendInvalidError(CPSErrorCodes.CommonTrkEmerProfGeneralSecureClearStrapping_A9092_Invalid);
                        return false;
                    }
                }
            }
            // Also reached when the system or equipment is unselected, or the candidate is clear.
            return true;
        }

		/// <summary>
		/// Constraint of CommonTrkPerGeneralFailsoft CommonTrkPerGeneralTxFrequency  : Editable Tx Frequency applicability is dependent on FNE tx frequency applicability and which Tx Frequency Band is chosen
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerGeneralTxFrequencyMHz_A9413")]
		[HostNode("Editable", "TrkPerGeneralTxFrequencyMHz_A9413")]
		[ReferSet("RadioWide")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTypeIITxFreqApplicability(INode self)
		{
            // Primary Tx passes true as the failsoft flag, so only the failsoft type, the coverage
            // and the primary Rx value decide.
            IDecimalField rxFrequency = self.GetSibling("TrkPerGeneralRxFrequencyMHz_A8910") as IDecimalField;
            return BaseTypeIITxFreqApplicability(self, true, rxFrequency);
		}

		/// <summary>
		/// Constraint of CommonTrkPerGeneralSecondaryFailsoft CommonTrkPerGeneralSecondaryTxFrequency :
		/// Editable Tx Frequency applicability is dependent on FNE tx frequency applicability and which Tx Frequency Band is chosen
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerGeneralSecondaryTxFrequencyMHz_A12902")]
		[HostNode("Editable", "TrkPerGeneralSecondaryTxFrequencyMHz_A12902")]
		[ReferSet("RadioWide")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTypeIISecondaryTxApplicability(INode self)
		{
			// Secondary Tx passes the sibling secondary-failsoft checkbox as the flag, so the
			// field is not applicable (nor editable) whenever that box is cleared.
			bool secondaryFailsoft = (self.GetSibling("TrkPerGeneralSecondaryFailsoft_A19991") as IBoolField).Value;
            IDecimalField rxFrequency = self.GetSibling("TrkPerGeneralSecondaryRxFrequencyMHz_A8904") as IDecimalField;
			return BaseTypeIITxFreqApplicability(self, secondaryFailsoft,rxFrequency);
		}

		private static bool BaseTypeIITxFreqApplicability(INode self, bool secondaryFailsoft, IDecimalField rxFrequency)
		{
			// Returns true only when the failsoft type is personality, the coverage is not either
			// SmartZone value, the flag is set, and the Rx value lies in no 700M, 700M_1, 900M or
			// 800M split row. Unlike most rules here, an unselected system yields false, while a
			// selected system with no equipment yields true.
			IListField failsoftType = self.GetSibling("TrkPerGeneralFailsoftType_A8599") as IListField;
			IRecord systemRecord = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
			if (systemRecord != null)
			{
				IRecord fixedNetworkEquiment = (systemRecord.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
				if (fixedNetworkEquiment == null)
				{
					return true;
				}
				var coverageType = fixedNetworkEquiment.GetField("TrkSysGeneralCoverageType_A7782") as IListField;

				if ((failsoftType.Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_PERSONALITY.Key
					&& !(coverageType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key || coverageType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key))
					&& secondaryFailsoft)
				{
					// Walks the first RadioWide record's Rx split rows. Any row that contains the
					// Rx value makes the Tx field not applicable and not editable.
					var rfRecSet = self.GetRecSetOfTopLevel("RadioWide")[0].GetChild("RxFrequencySplit") as IRecSet;
					foreach (IRecord range in rfRecSet)
					{
						var bandName = range.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField;
						int rxFreq = ConstraintUtility.FrequencyConvertBack(rxFrequency.Value, 1, false) * 5;
						int startFreq = ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5;
						int endFreq = ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5;
						// 700M, 700M_1 and 900M use exclusive bounds, while 800M includes its
						// start. Example: an Rx value equal to an 800M row's start hides Tx; the
						// same value at a 700M row's start does not.
						if (bandName.Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key || bandName.Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M_1.Key ||  bandName.Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key)
						{
							if (rxFreq > startFreq && rxFreq < endFreq)
							{
								return false;
							}
						}
						if (bandName.Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key
							&& rxFreq >= startFreq && rxFreq < endFreq)
						{
							return false;
						}
					}
					// No split row holds the Rx value, so Tx stays applicable and editable.
					return true;
				}
			}
			// Reached when no system is selected or any gate in the condition above fails.
			return false;
		}
        
		/// <summary>
		/// Constraint of CommonTrkPerAnnouncementGroupAGEmergencyProfileCompositeItemID :
		/// User shall choose a valid Emergency Profiles
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Valid_Record", "TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980")]
		[ReferSet("TrunkingEmergencyProfiles")]
		public static bool conValidateEmergencyProfile(INode self, IRecord record)
		{
			// Validates a candidate emergency profile record before it is referenced. The first
			// failing rule sends its code and stops.
			IListField TrkPerGeneralDisableTransmitModeField = self.GetSibling("TrkPerGeneralDisableTransmitMode_A41742") as IListField;
			IListField EmergencyTalkbackField = record.GetField("TrkEmerProfGeneralEmergencyTalkback_A9268") as IListField;
			IListField AutoTransmitModeField = record.GetField("TrkEmerProEmergencyAutoTransmitMode_A22567") as IListField;

			// When this personality's transmit mode is TGAG disabled, only a profile whose
			// talkback is Revert is allowed; any other talkback fails.
			if (TrkPerGeneralDisableTransmitModeField.Value == CommonTrkPerGeneralDisableTransmitMode_A41742_Lov.ID_TGAGDISABLED.Key
				&& EmergencyTalkbackField.Value != TrkEmerProfGeneralEmergencyTalkback_A9268_Lov.ID_REVERT.Key)
			{
				self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAGEmergencyProfileDisabledTransmitMode_A41941_Invalid);
				return false;
			}
			//Silent Audio Alert does not work for TG/AG
			if (AutoTransmitModeField.Value == TrkEmerProEmergencyAutoTransmitMode_A22567_Lov.ID_EMERGENCYVIASILENTAUDIO.Key)
			{
				self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralEmergencyProfileSilentAudio_A41626_Invalid);
				return false;
			}
			return true;
		}

		/// <summary>
		/// DVRS hardware is not enabled, these attributes shall be Not Applicable
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerFeaturesDVRSProf_A41796")]
		[ReferSet("DVRSWide")]
		public static bool ConDVRSHardWareIsEnabled(INode self)
		{
			// Applicability follows the hardware enable flag in the first DVRSWide record, with no
			// other condition.
			IBoolField hardware = self.GetRecSetOfTopLevel("DVRSWide")[0].GetField("RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911") as IBoolField;
			return hardware.Value;
		}

		/// <summary>
		/// Emergency revert attributes are applicable only when the radio is emergency revert capable
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerGeneralEmergencyRevertType_A41914")]
		[HostNode("Editable", "TrkPerGeneralEmergencyRevertType_A41914")]
		[HostNode("Applicable", "TrkPerGeneralRevertZone_A41916")]
		[HostNode("Editable", "TrkPerGeneralRevertZone_A41916")]
		[HostNode("Applicable", "TrkPerGeneralRevertChannel_A41917")]
		[HostNode("Editable", "TrkPerGeneralRevertChannel_A41917")]
		[ReferSet("VirtualRadioOptions")]
		public static bool ConTrkEmergencyTypeApplcaible_External_Radio(INode self)
		{
			// Reads the revert-capable flag from the first VirtualRadioOptions record; the six
			// hosted revert attributes follow it directly.
			var revertType = self.GetRecSetOfTopLevel("VirtualRadioOptions")[0].GetField("RadWideLabtoolEmergencyRevertCapable_A41918") as IBoolField;
			return revertType.Value;
		}
		/// <summary>
		/// Emergency revert attributes are applicable when no emergency profile is selected or the selected profile's emergency talkback is Revert
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerGeneralEmergencyRevertType_A41914")]
		[HostNode("Editable", "TrkPerGeneralEmergencyRevertType_A41914")]
		[HostNode("Applicable", "TrkPerGeneralRevertZone_A41916")]
		[HostNode("Editable", "TrkPerGeneralRevertZone_A41916")]
		[HostNode("Applicable", "TrkPerGeneralRevertChannel_A41917")]
		[HostNode("Editable", "TrkPerGeneralRevertChannel_A41917")]
		[ReferSet("TrunkingEmergencyProfiles")]
		public static bool ConTrkEmergencyTypeApplcaible_External_TrunkingEmergencyProfiles(INode self)
		{
			// A second applicability rule for the same six revert attributes. With no profile
			// chosen they stay applicable; otherwise they stay applicable only when the chosen
			// profile's talkback is Revert.
			var emergencyProfile = self.GetSibling("TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980") as IRefField;
			if (emergencyProfile.SelRecord != null)
			{
				var emergencyTalkback = emergencyProfile.SelRecord.GetField("TrkEmerProfGeneralEmergencyTalkback_A9268") as IListField;
				return emergencyTalkback.Value == TrkEmerProfGeneralEmergencyTalkback_A9268_Lov.ID_REVERT.Key;
			}
			return true;
		}

        /// <summary>
        /// Constraint of CommonTrkPerGeneralRevertZone
        /// </summary>
        /// <param name="self"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        [HostNode("Valid_Record", "TrkPerGeneralRevertZone_A41916")]
        [ReferSet("Zones")]
        public static bool ConTrkEmergencyRevertZoneValid(INode self, IRecord record)
        {
            // A zone qualifies only if it is not dynamic and its RSI mode is ID_DISABLED. Any
            // other combination sends the revert-zone error.
            var combinedChannelRSIMode = record.GetField("ZoneChannelAssignmentRSIMode_A41831") as IListField;
            if (!IsDynamicZoneEnable(record) && combinedChannelRSIMode.Value == ZoneChannelAssignmentRSIMode_A41831_Lov.ID_DISABLED.Key)
            {
                return true;
            }
            self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRevertZone_A41916_Invalid);
            return false;
        }

        /// <summary>
        /// Treats a null record, or a record whose dynamic-zone field is not an IBoolField, as not
        /// dynamic. Callers can therefore pass an unselected reference's SelRecord directly.
        /// </summary>
        private static bool IsDynamicZoneEnable(IRecord record)
        {
            if (record != null)
            {
                var isDynamicZone = record.GetField("ZnChanCfgZoneDynamicZoneEnable_A41257") as IBoolField;
                return isDynamicZone != null && isDynamicZone.Value;
            }
            return false;
        }

		/// <summary>
		/// Revert channel is applicable only when the selected revert zone is not a dynamic zone
        /// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerGeneralRevertChannel_A41917")]
		[HostNode("Editable", "TrkPerGeneralRevertChannel_A41917")]
		[ReferSet("Zones")]
        public static bool ConTrkEmergencyRevertChannelApplicable_Zones(INode self)
        {
            // Relies on IsDynamicZoneEnable's null handling: with no revert zone selected, the
            // revert channel remains applicable and editable.
            var zoneRecord = (self.GetSibling("TrkPerGeneralRevertZone_A41916") as IRefField).SelRecord;
            return !IsDynamicZoneEnable(zoneRecord);
        }

		/// <summary>
		/// RevertChannel references a Trk Per general object that has:  - Disable Transmit Mode: TGAG Disabled - Emergency Profile ID: Emergency Tx Disabled
		/// </summary>
		/// <param name="self"></param>
		/// <param name="record"></param>
		///  
		[HostNode("Valid_Record", "TrkPerGeneralRevertChannel_A41917")]
		[ReferSet("Zones")]
		[ReferSet("Channel")]
		public static bool ConTrkEmergencyRevertChannelValid(INode self, IRecord record)
		{
			// Branches on which record set the zone channel's personality reference currently
			// points to; channels that reference any other set pass. In both trunking branches an
			// ATG or DYN talkgroup fails first. After that, the referenced personality fails for a
			// TGAG-disabled transmit mode and then for an emergency-tx-disabled profile, in that
			// order.
			var channel = record.GetField("ZnChanCfgChannelsPersonality_A8698") as IRefField;
			if (channel.CurReferSetType == "CommonTypeIITrunkingPersonality")
			{
                var tg = record.GetField("ZnChanCfgChannelsTalkgroup_A9276") as IRefField;
                // The talkgroup test runs even when the personality reference has no selected
                // record.
                if (tg.Value == ZnChanCfgChannelsTalkgroup_A9276_Lov.ID_ATG.Key || tg.Value == ZnChanCfgChannelsTalkgroup_A9276_Lov.ID_DYN.Key)
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRevertChannelATGOrDYNInValid_A41292_Invalid);
                    return false;
                }
				// Without a selected personality record, only the talkgroup test has applied and
				// the channel passes.
				if (channel.SelRecord != null)
				{
					var TxMode = channel.SelRecord.GetField("TrkPerGeneralDisableTransmitMode_A41742") as IListField;
					if (TxMode.Value == CommonTrkPerGeneralDisableTransmitMode_A41742_Lov.ID_TGAGDISABLED.Key)
					{
						self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralTransmitModeDisabled_A41296_Invalid);
						return false;
					}
					var emergency = channel.SelRecord.GetField("TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980") as IRefField;
					if (emergency.Value == CommonTrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980_Lov.ID_EMERGENCYTXDISABLED_1.Key)
					{
						self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralEmergencyProfileTxDisabled_A41297_Invalid);
						return false;
					}
				}
			}
			else if (channel.CurReferSetType == "ASTRO25TrunkingPersonality")
			{
				// The ASTRO branch repeats the talkgroup test with the same constants.
				var tg = record.GetField("ZnChanCfgChannelsTalkgroup_A9276") as IRefField;
                if (tg.Value == ZnChanCfgChannelsTalkgroup_A9276_Lov.ID_ATG.Key || tg.Value == ZnChanCfgChannelsTalkgroup_A9276_Lov.ID_DYN.Key)
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRevertChannelATGOrDYNInValid_A41292_Invalid);
					return false;
				}

				// Reads the same personality field as channel. The comparisons below use the Lov
				// constants without the Common prefix.
				var channelSelect = record.GetField("ZnChanCfgChannelsPersonality_A8698") as IRefField;
				if (channelSelect.SelRecord != null)
				{
					var TxMode = channelSelect.SelRecord.GetField("TrkPerGeneralDisableTransmitMode_A41742") as IListField;
					var emergency = channelSelect.SelRecord.GetField("TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980") as IRefField;
					if (TxMode.Value == TrkPerGeneralDisableTransmitMode_A41742_Lov.ID_TGAGDISABLED.Key)
					{
						self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralTransmitModeDisabled_A41296_Invalid);
						return false;
					}
					if (emergency.Value == TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980_Lov.ID_EMERGENCYTXDISABLED_1.Key)
					{
						self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralEmergencyProfileTxDisabled_A41297_Invalid);
						return false;
					}
				}
			}
			// Reached by any reference type other than the two trunking personalities, or after
			// all checks pass.
			return true;
		}

		/// <summary>
		/// Conventional channel referenced by TGAG must meet the following requirements:
		/// -Not referenced by Signaling system number
		/// -Not referenced by the selected MDC
		/// -Not reference a Channel Personality with Emergency ProfileID field set to Emergency TX Disabled
		/// -Not reference a Channel Personality with No Talkgroup Allowed (Rx Selection Info is ANALOG and Secure Transmit Strapping is Auto) and Selective Signaling is None
		/// </summary>
		/// <param name="self"></param>
		/// <param name="record"></param>
		/// <returns></returns>
		[HostNode("Valid_Record", "TrkPerGeneralRevertChannel_A41917")]
		[ReferSet("Zones")]
		[ReferSet("Channel")]
		[ReferSet("ConventionalSystem", Optional=true)]
		[ReferSet("ASTROConvPersonality")]
		public static bool ConTrkEmergencyRevertChannelValid_Conventional(INode self, IRecord record)
		{
			// Unlike the trunking check, an empty personality reference is itself an error here.
			// The further rules run only for ASTROConvPersonality; other set types pass once a
			// record is selected.
			var channel = record.GetField("ZnChanCfgChannelsPersonality_A8698") as IRefField;
			if (channel.SelRecord == null)
			{
				self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralConChanIsNotSelected_A41299_Invalid);
				return false;
			}
			var channelPersonality = channel.SelRecord;
			if (channel.CurReferSetType == "ASTROConvPersonality")
			{
				// The talkgroup rule applies only when the Rx voice signal type is not NONASTRO
				// and talkgroups are enabled. The zone channel's conventional reference must then
				// not use an ATG or DYN talkgroup ID; a missing conventional reference skips the
				// rule.
				if ((channelPersonality.GetField("CnvPerRxOptionsRxVoiceSignalType_A9044") as IListField).Value != CnvPerRxOptionsRxVoiceSignalType_A9044_Lov.ID_NONASTRO.Key
						&& (channelPersonality.GetField("CnvPerASTROTalkgroupOptionsTalkGroupEnable_A9272") as IBoolField).Value)
				{
					var conventionalChannel = record.GetField("ZnChanCfgChannelsConventionalChannelReference_A20560") as IRefField;
					if (conventionalChannel != null && conventionalChannel.SelRecord != null)
					{
						var astroTalkgroupIDField = conventionalChannel.SelRecord.GetField("CnvPerConventionalChannelOptionsASTROTalkgroupID_A9281") as IRefField;
                        if (astroTalkgroupIDField.Value == CnvPerConventionalChannelOptionsASTROTalkgroupID_A9281_Lov.ID_ATG.Key
                            || astroTalkgroupIDField.Value == CnvPerConventionalChannelOptionsASTROTalkgroupID_A9281_Lov.ID_DYN.Key)
                        {
                            self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRevertChannelConvPersonalityIsNoTalkgroupAllowed_A41300_Invalid);
                            return false;
                        }
					}
				}

				// A receive-only personality cannot be a revert target.
				bool rxOnly = (channelPersonality.GetField("CnvPerRxOptionsReceiveOnlyPersonality_A8916") as IBoolField).Value;
				if (rxOnly)
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRevertChannelConvPersonalityIsRxOnly_A41302_Invalid);
					return false;
				}

				// Picks the signaling record: the ASTRO system when Tx voice is ASTRO, otherwise
				// the MDC system number when the signaling type is MDC. For any other combination,
				// or an empty reference, it stays null and the channel fails.
				IRecord signalingDepend = null;
				if ((channelPersonality.GetField("CnvPerTxOptionsTxVoiceSignalType_A9574") as IListField).Value == CnvPerTxOptionsTxVoiceSignalType_A9574_Lov.ID_ASTRO.Key)
				{
					signalingDepend = (channelPersonality.GetField("CnvPerSignalingASTROSystem_A7498") as IRefField).SelRecord;
				}
				else if ((channelPersonality.GetField("CnvPerSignalingSignalingType_A9129") as IListField).Value == CnvPerSignalingSignalingType_A9129_Lov.ID_MDC.Key)
				{
					signalingDepend = (channelPersonality.GetField("CnvPerSignalingSystemNumber_A9243") as IRefField).SelRecord;
				}
				if (signalingDepend == null)
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRevertChannelConvPersonalityNotReferencedbyAnySingalingSystem_A41303_Invalid);
					return false;
				}
                // The chosen signaling record's emergency profile selection must not be the
                // emergency-tx-disabled value.
                var conEmerProfiled = signalingDepend.GetField("CnvSysGeneralEmergencyProfileSelection_A19421") as IRefField;
                if (conEmerProfiled.Value == CnvSysGeneralEmergencyProfileSelection_A19421_Lov.ID_EMERGENCYTXDISABLED.Key)
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRevertZone_A41305_Invalid);
					return false;
				}
			}

			return true;
		}
		//When a 7940 CP file is loaded to a Portable, only Revert Channel referenced to Conventional Channels within the 1-47 range should be allowed. 
		//Only the value on Conventional Channel List Record Position is determined
		/// <summary>
		/// ConTrkEmergencyRevertChannelValid_VirtualRadioModel
		/// </summary>
		/// <param name="self"></param>
		/// <param name="refRecord"></param>
		///  
		[HostNode("Valid_Record", "TrkPerGeneralRevertChannel_A41917")]
		[ReferSet("Channel")]
		[ReferSet("VirtualRadioModel")]
		public static bool ConTrkEmergencyRevertChannelValid_VirtualRadioModel(INode self, IRecord refRecord)
		{
			// Rejects a channel record whose RecNum is above 47 only when a model record exists
			// and its product model identifier equals 13; RecNum 47 itself passes. Without a model
			// record every channel passes.
			IRecord virtualRadioModelRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
			if (virtualRadioModelRecord != null
				&& (virtualRadioModelRecord.GetField("RadInfoLabtoolProductModelIdentifier_A37178") as IIntegerField).Value == 13
				&& refRecord.RecNum > 47)
			{
				self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralRevertChannelBelongto7940_A41304_Invalid);
				return false;
			}
			return true;
		}
        
		/// <summary>
		/// TrkPerAnnouncementGroupAGKeySelect applicability is dependent on SecWideGeneralSecureOperation
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerAnnouncementGroupAGKeySelect_A7414")]
		[ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("SecureWide")]
        public static bool ConGenPageAGKeySelectApplicable(INode self)
		{
            // The flag starts false and becomes true only when the system and equipment are both
            // selected and the bandwidth is not ID_P_125KHZ. An unselected system therefore keeps
            // an analog AG's key select not applicable.
            IRecord system = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
            bool TrkSysGeneralFrequencyBandFlag = false;
            if (system != null)
            {
                IRecord TrkSysFixedNetworkEquipmentRecord = (system.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
                if (TrkSysFixedNetworkEquipmentRecord != null)
                {
                    TrkSysGeneralFrequencyBandFlag = (TrkSysFixedNetworkEquipmentRecord.GetField("TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654") as IListField).Value != CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key;
                }
            }
            IListField typelist = self.GetSibling("TrkPerAnnouncementGroupAGVoiceSignalType_A7478") as IListField;
			IListField secureStrapping = self.GetSibling("TrkPerAnnouncementGroupAGSecureClearStrapping_A9089") as IListField;
			IIntegerField announcementGroup = self.GetSibling("TrkPerAnnouncementGroupAnnouncementGroup_A7444") as IIntegerField;
			IListField secureOperation = self.GetRecSetOfTopLevel("SecureWide")[0].GetField("SecWideGeneralSecureOperation_A9067") as IListField;
			// An analog AG needs the bandwidth flag in addition to three shared conditions:
			// non-clear strapping, an announcement group other than 4095, and hardware secure
			// operation. Other voice types skip the bandwidth flag. Example: a digital AG with
			// secure strapping, group 100 and hardware operation is applicable; the same AG with
			// group 4095 is not.
			if (typelist.Value == CommonTrkPerAnnouncementGroupAGVoiceSignalType_A7478_Lov.ID_ANALOG.Key)
			{
				return (secureStrapping.Value != CommonTrkPerAnnouncementGroupAGSecureClearStrapping_A9089_Lov.ID_CLEAR.Key)
					&& TrkSysGeneralFrequencyBandFlag 
					&& (announcementGroup.Value != 4095)
					&& secureOperation.Value == SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Key;

			}
			else
			{
				return (secureStrapping.Value != CommonTrkPerAnnouncementGroupAGSecureClearStrapping_A9089_Lov.ID_CLEAR.Key)
					&& (announcementGroup.Value != 4095)
					&& secureOperation.Value == SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Key;
			}
		}

		/// <summary>
		/// Constraint of CommonTrkPerAnnouncementGroupAGSecureClearStrapping:
		/// If system linked to the AG announcementGroup:125KHertzMode is selected, secureClearStrapping:Applicable
		/// If voice signal type of AG announcement group:ANALOG is selected, secureClearStrapping:Applicable
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerAnnouncementGroupAGSecureClearStrapping_A9089")]
		[ReferSet("CommonTypeIITrunkingSystem")]
		[ReferSet("CommonTypeIIFixedNetworkEquipment")]
		public static bool ConSecureAndAGNotNoneAndBndWidthNot125_External(INode self)
		{
			// The strapping field is applicable for a digital AG or for any bandwidth other than
			// ID_P_125KHZ, so only an analog AG on that bandwidth hides it. With no system or
			// equipment selected it stays applicable.
			IRecord system = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
			IListField typelist = self.GetSibling("TrkPerAnnouncementGroupAGVoiceSignalType_A7478") as IListField;
			if (system != null)
			{
				IRecord TrkSysFixedNetworkEquipmentRecord = (system.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
				if (TrkSysFixedNetworkEquipmentRecord != null)
				{
					// frequencyBandField here holds the channel bandwidth list field, not the
					// frequency band.
					IListField frequencyBandField = TrkSysFixedNetworkEquipmentRecord.GetField("TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654") as IListField; 

					return (typelist.Value == CommonTrkPerAnnouncementGroupAGVoiceSignalType_A7478_Lov.ID_DIGITAL.Key
						|| frequencyBandField.Value != CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key);

				}
			}
			return true;
		}

		/// <summary>
		/// Constraint of CommonTrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz:
		/// User shall choose a valid Rx Frequency
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Valid", "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583")]
		[ReferSet("RadioWide")]
		[ReferSet("VirtualRadioOptions", Optional=true)]
		[ReferSet("CommonTypeIITrunkingSystem")]
		[ReferSet("TxFrequencySplit")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "-14.00.00")]
		public static bool conAGFailsoftTxFreqIsValid(INode self)
		{
			// AG primary Tx validity uses the AG failsoft Rx sibling with the shared utility; the
			// third argument is null.
			IDecimalField rxFrequency = self.GetSibling("TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582") as IDecimalField;
			return Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid(self, rxFrequency, null);
		}

        /// <summary>
        /// AG does not support 7800MHz in FNE mode
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [HostNode("Valid", "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583")]
        [ReferSet("RadioWide")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conAGFailsoftTxFreqIsValid_7155(INode self)
        {
            // AG primary Tx validity for ProductCPVersion "14.00.00", routed to the _7155 utility
            // method.
            IDecimalField rxFrequency = self.GetSibling("TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582") as IDecimalField;
            return Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid_7155(self, rxFrequency, null);
        }

		/// <summary>
		/// If the Primary Failsoft personality is configured to be a 700/800MHz P25 Personality, the user shall be required to choose a 700 or 800MHz Tx Frequency, according to the Tx/Rx Frequency Splits
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583")]
		[HostNode("Editable", "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583")]
		[ReferSet("RadioWide")]
		public static bool conAGFailsoftTxFreqApplicability_External(INode self)
		{
			// The primary and secondary AG Tx applicability rules share
			// baseAGFailsoftTxFreqApplicability and differ only in which Rx sibling they pass.
			IDecimalField rxFrequency =  self.GetSibling("TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582") as IDecimalField;
			return baseAGFailsoftTxFreqApplicability(self, rxFrequency);
		}

		private static bool baseAGFailsoftTxFreqApplicability(INode self, IDecimalField rxFrequency)
		{
			// Same split-row test as BaseTypeIITxFreqApplicability, but without the system,
			// coverage and failsoft-type gates. Tx is applicable unless the Rx value lies inside a
			// 700M, 700M_1 or 900M row (exclusive bounds) or an 800M row (inclusive start,
			// exclusive end).
			IRecSet rfRecSet = self.GetRecSetOfTopLevel("RadioWide")[0].GetChild("RxFrequencySplit") as IRecSet;
			// The Rx value is converted once to the same scale as the row bounds.
			int rxFreq = ConstraintUtility.FrequencyConvertBack(rxFrequency.Value, 1, false)*5;
			foreach (IRecord range in rfRecSet)
			{
				var bandName = range.GetField("RadWideLabtoolRxBandSplitName_A24797") as IListField;
				if (bandName.Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M.Key || bandName.Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_700M_1.Key ||  bandName.Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_900M.Key)
				{
					if (rxFreq > ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5
					&& rxFreq < ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5)
					{
						return false;
					}
				}
				if (bandName.Value == RadWideLabtoolRxBandSplitName_A24797_Lov.ID_P_800M.Key
				&& rxFreq >= ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxStartFrequencySplit_A9032") as IDecimalField).Value, 1, false) * 5
				&& rxFreq < ConstraintUtility.FrequencyConvertBack((range.GetField("RadWideLabtoolRxEndFrequencySplit_A9015") as IDecimalField).Value, 1, false) * 5)
				{
					return false;
				}
			}
			
			// An empty split set or no containing row leaves Tx applicable and editable.
			return true;
		}

		/// <summary>
		/// If the Primary Failsoft personality is configured to be a 700/800MHz P25 Personality and a 700/800MHz AG Failsoft Rx is selected,then the Secondary Failsoft Tx Frequency must be editable and the user should be able to choose between the same values as AG Failsoft Tx
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")]
		[HostNode("Editable", "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")]
		[ReferSet("RadioWide")]
		public static bool conAGSecondaryTxFreqApplicability_External(INode self)
		{
			// Uses the AG secondary failsoft Rx sibling with the same split-row test as the
			// primary AG Tx.
			IDecimalField rxFrequency =  self.GetSibling("TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895") as IDecimalField;
			return baseAGFailsoftTxFreqApplicability(self, rxFrequency);
		}

		/// <summary>
		/// Constraint of CommonTrkPerAnnouncementGroupAGSecondaryFSTxFrequency:
		/// User shall choose a valid Tx Frequency
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Valid", "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")]
		[ReferSet("RadioWide")]
		[ReferSet("TxFrequencySplit")]
		[ReferSet("VirtualRadioOptions", Optional = true)]
		[ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "-14.00.00")]
        public static bool conAGFailsoftSecTxFreqIsValid(INode self)
		{
			// AG secondary Tx validity uses the AG secondary Rx sibling with the shared utility.
			IDecimalField rxFrequency = self.GetSibling("TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895") as IDecimalField;
			return Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid(self, rxFrequency, null);
		}


        /// <summary>
        /// MR14.0 does not support 7800MHz in FNE mode.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [HostNode("Valid", "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")]
        [ReferSet("RadioWide")]
        [ReferSet("TxFrequencySplit")]
        [ReferSet("VirtualRadioOptions", Optional = true)]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool conAGFailsoftSecTxFreqIsValid_7155(INode self)
        {
            // AG secondary Tx validity for ProductCPVersion "14.00.00", routed to the _7155
            // utility method.
            IDecimalField rxFrequency = self.GetSibling("TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895") as IDecimalField;
            return Common.RadioFeatures.Constraints.Utility.CommonTypeIIConstraintUtility.BaseTypeIIFailsoftTxFreqIsValid_7155(self, rxFrequency, null);
        }

		/// <summary>
		/// If CommonTrkPerCallPageCallAlertPageOperation is set to Disabled then an ACMO DVRS will not operate for an associated Trunking personality
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerCallPageCallAlertPageOperation_A7597")]
		[ReferSet("DVRSProfiles")]
		[ReferSet("DVRSWide")]
		public static bool ConTrkDVRSActViaCallAlertApp(INode self)
		{
			// The call alert operation field is not applicable only when three things hold at
			// once: DVRS hardware is on, the linked DVRS profile's remote activation is
			// ID_VIACALLALERT, and the field's own value is already Disabled. In every other case
			// it stays applicable.
			var DVRS = self.GetRecSetOfTopLevel("DVRSWide")[0].GetChild("RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911") as IBoolField;
			if (DVRS.Value)
			{
				IListField selfListField = (self as IListField);
				// With no DVRS profile selected, the field is always applicable.
				IRecord dvrsPro = (self.GetSibling("TrkPerFeaturesDVRSProf_A41796") as IRefField).SelRecord;
				if (dvrsPro != null)
				{
					IListField ignored = dvrsPro.GetChild("DVRSProfGeneralDVRSRemoteActivation_A41800") as IListField;
					if (ignored.Value == DVRSProfGeneralDVRSRemoteActivation_A41800_Lov.ID_VIACALLALERT.Key
						&& selfListField.Value == CommonTrkPerCallPageCallAlertPageOperation_A7597_Lov.ID_DISABLED.Key)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// If CommonTrkPerCallPageCallAlertPageOperation is set to Disabled then an ACMO DVRS will not operate for an associated Trunking personality
		/// </summary>
		/// <param name="self"></param>
		/// <param name="value"></param>
		///  
		[HostNode("Valid_ItemValue", "TrkPerCallPageCallAlertPageOperation_A7597")]
		[ReferSet("DVRSProfiles")]
		[ReferSet("DVRSWide")]
		public static bool ConTrkDVRSActViaCallAlertValid(INode self, string value)
		{
            // With DVRS hardware on and a linked profile whose remote activation is
            // ID_VIACALLALERT, any candidate value other than ID_DISABLED is rejected with the
            // call alert error. Without hardware or a profile, every value passes.
            var DVRS = self.GetRecSetOfTopLevel("DVRSWide")[0].GetChild("RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911") as IBoolField;
			if (DVRS.Value)
			{
				IRecord dvrsPro = (self.GetSibling("TrkPerFeaturesDVRSProf_A41796") as IRefField).SelRecord;
				if (dvrsPro != null)
				{
					IListField ignored = dvrsPro.GetChild("DVRSProfGeneralDVRSRemoteActivation_A41800") as IListField;
					if (ignored.Value == DVRSProfGeneralDVRSRemoteActivation_A41800_Lov.ID_VIACALLALERT.Key
						&& value != CommonTrkPerCallPageCallAlertPageOperation_A7597_Lov.ID_DISABLED.Key)
					{
						self.SendInvalidError(CPSErrorCodes.CommonTrkPerCallPageCallAlertPageOperation_A7597_Invalid);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// If the TGAG is marked as 'Disabled' then the user cannot select a TG Selection Record Scan Type of Designated Voice. This option is a 'selected' channel which will always be unavailable
		/// </summary>
		/// <param name="self"></param>
		/// <param name="record"></param>
		///  
		[HostNode("Valid_Record", "TrkPerFeaturesScanListSelection_A9053")]
		[ReferSet("ScanList")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ProductCPVersion(Version = "-17.00.00")]
        public static bool ConIsTrkPerScanRecRefSelectionValid(INode self, IRecord record)
		{
            // Validates a candidate scan list record in three steps. A TGAG-disabled personality
            // cannot use a list whose designated voice Tx member is the selected channel. A
            // priority-monitor list must belong to the same system record as this personality.
            // Only the priority-monitor and multi-system talkgroup scan types are accepted.
            if (((self.GetSibling("TrkPerGeneralDisableTransmitMode_A41742") as IListField).Value == CommonTrkPerGeneralDisableTransmitMode_A41742_Lov.ID_TGAGDISABLED.Key
                && ((record.GetField("ScanLstGeneralDesignatedVoiceTxMemberType_A21524") as IListField).Value == ScanLstGeneralDesignatedVoiceTxMemberType_A21524_Lov.ID_SELECTEDCHANNEL.Key)))
            {
                self.SendInvalidError(CPSErrorCodes.CommonTrkPerFeaturesScanListSelection_A9053_Invalid);
                return false;
            }
            var scanType = record.GetField("ScanLstGeneralScanType_A9058") as IListField;
            var system = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField);
            if (scanType.Value == ScanLstGeneralScanType_A9058_Lov.ID_PRIORITYMON.Key)
            {
                // Compares the SelRecord objects directly. When neither side has a selected
                // system, both are null and the list passes.
                if ((record.GetField("ScanLstGeneralRecord_A8921") as IRefField).SelRecord != system.SelRecord)
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerFeaturesScanListSelection_A9053_PriorityInvalid);
                    return false;
                }
            }
            else if (scanType.Value != ScanLstGeneralScanType_A9058_Lov.ID_MULTISYSTEMTALKGROUP.Key)
            {
                self.SendInvalidError(CPSErrorCodes.Constraints_AstroCommon_ScanType_NotAvailable_Type);
                return false;
            }
            return true;
		}

        /// <summary>
        /// Scan list selection validation for codeplug version 17.00.00 and later
        /// </summary>
        /// <param name="self"></param>
        /// <param name="record"></param>
        [HostNode("Valid_Record", "TrkPerFeaturesScanListSelection_A9053")]
        [ReferSet("ScanList")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ProductCPVersion(Version = "17.00.00")]
        public static bool ConIsTrkPerScanRecRefSelectionValid_718(INode self, IRecord record)
        {
            // Keeps the first two rules of ConIsTrkPerScanRecRefSelectionValid and adds
            // intelligent priority as a permitted scan type, allowed only when no DVRS profile is
            // selected on this personality.
            if (((self.GetSibling("TrkPerGeneralDisableTransmitMode_A41742") as IListField).Value == CommonTrkPerGeneralDisableTransmitMode_A41742_Lov.ID_TGAGDISABLED.Key
                && ((record.GetField("ScanLstGeneralDesignatedVoiceTxMemberType_A21524") as IListField).Value == ScanLstGeneralDesignatedVoiceTxMemberType_A21524_Lov.ID_SELECTEDCHANNEL.Key)))
            {
                self.SendInvalidError(CPSErrorCodes.CommonTrkPerFeaturesScanListSelection_A9053_Invalid);
                return false;
            }
            var scanType = record.GetField("ScanLstGeneralScanType_A9058") as IListField;
            var system = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField);
            if (scanType.Value == ScanLstGeneralScanType_A9058_Lov.ID_PRIORITYMON.Key)
            {
                if ((record.GetField("ScanLstGeneralRecord_A8921") as IRefField).SelRecord != system.SelRecord)
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerFeaturesScanListSelection_A9053_PriorityInvalid);
                    return false;
                }
            }
            else if (scanType.Value == ScanLstGeneralScanType_A9058_Lov.ID_MULTISYSTEMTALKGROUP.Key)
            {
                // Multi-system talkgroup returns at once. Priority monitor and intelligent
                // priority reach the final true only after passing their own checks.
                return true;
            }
            else if (scanType.Value == ScanLstGeneralScanType_A9058_Lov.ID_INTELLIGENTPRIORITY.Key)
            {
                // A selected DVRS profile rules out intelligent priority scanning for this
                // personality.
                if ((self.GetSibling("TrkPerFeaturesDVRSProf_A41796")as IRefField).SelRecord != null)
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerFeaturesScanListSelection_A9053_IntelligenceModeInvalid);
                    return false;
                }
            }
            else
            {
                // Every other scan type fails.
                self.SendInvalidError(CPSErrorCodes.Constraints_AstroCommon_ScanType_NotAvailable_Type);
                return false;
            }

            return true;
        }

        /// <summary>
        /// If the Radio features GenDvrsMsuStsOnModChg-Enabled then the user should not be able to choose the Trk Per FixedODT:Status to
        ///True, giving an error message that Trk Per FixedODT:Status should be set to False only
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [HostNode("Applicable", "TrkPerFeaturesStatusEnable_A9188")]
        [ReferSet("DVRSWide")]
        [ReferSet("DVRSProfiles")]
        public static bool ConDvrsMsuGenStsOnModChgApp(INode self)
        {
            // The status enable field is not applicable only when DVRS hardware is on, the linked
            // profile's generate-status-on-mode-change flag is set, and the field is already
            // false. ConDvrsMsuGenStsOnModChgValid rejects true in the same setting, so there the
            // only accepted state is false, and that state is hidden.
            IBoolField Hardware = self.GetRecSetOfTopLevel("DVRSWide")[0].GetChild("RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911") as IBoolField;
            if (Hardware.Value)
            {
                IRecord dvrsPro = (self.GetSibling("TrkPerFeaturesDVRSProf_A41796") as IRefField).SelRecord;
                if (dvrsPro != null)
                {
                    IBoolField ignored = dvrsPro.GetChild("DVRSProfGeneralGenStsOnDVRSModChg_A41801") as IBoolField;
                    if (ignored.Value == true)
                    {
                        var ContrVal = self as IBoolField;
                        if (ContrVal.Value == false)
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Constraint of CommonTrkPerFeaturesStatusEnable
        /// </summary>
        /// <param name="self"></param>
        [HostNode("Valid", "TrkPerFeaturesStatusEnable_A9188")]
        [ReferSet("DVRSWide")]
        [ReferSet("DVRSProfiles")]
        public static bool ConDvrsMsuGenStsOnModChgValid(INode self)
        {
            // Rejects a true value when DVRS hardware is on and the linked profile's
            // generate-status-on-mode-change flag is set. In every other case any value passes.
            IBoolField Hardware = self.GetRecSetOfTopLevel("DVRSWide")[0].GetChild("RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911") as IBoolField;
            if (Hardware.Value)
            {
                IRecord dvrsPro = (self.GetSibling("TrkPerFeaturesDVRSProf_A41796") as IRefField).SelRecord;
                if (dvrsPro != null)
                {
                    IBoolField ignored = dvrsPro.GetChild("DVRSProfGeneralGenStsOnDVRSModChg_A41801") as IBoolField;
                    if (ignored.Value == true)
                    {
                        var ContrVal = self as IBoolField;
                        if (ContrVal.Value == true)
                        {
                            self.SendInvalidError(CPSErrorCodes.CommonTrkPerFeaturesStatusEnable_A9188_Invalid);
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        
		/// <summary>
		/// If CommonTrkPerFeaturesSecureProperCodeDetect&&Trk Per General:Ignore TXMsg Clear Voice RX are both enables and Crypto Operation(SecWide) is enables
		/// so no common constraint,mege it into conSecureOperationIsNotDisabled
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerIgnoreRxClearVoice_A41610")]
		[HostNode("Applicable", "TrkPerFeaturesSecureProperCodeDetect_A8763")]
		[ReferSet("SecureWide")]
		public static bool ConSecureOperationIsNotDisabledForTrkPer(INode self)
		{
			// Applicable for any secure operation value except ID_DISABLED, so ID_HARDWARE and any
			// other non-disabled value both qualify.
			IListField crypto = self.GetRecSetOfTopLevel("SecureWide")[0].GetField("SecWideGeneralSecureOperation_A9067") as IListField;
			return crypto.Value != SecWideGeneralSecureOperation_A9067_Lov.ID_DISABLED.Key;
		}

		/// <summary>
		/// Constraint of CommonTrkPerPreferredSitesIgnoreSiteResourcePreference_A8239:
		/// If Coverage Type of a system is selected SmartNet(no SmartZone) or SmartlinkClassic(no SmartZone),
		/// the provisioning for Ignore Site Resource Preference should be Not Applicable
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Applicable", "TrkPerPreferredSitesIgnoreSiteResourcePreference_A8239")]
		[ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConTrkSysAmssIsSmartZone(INode self)
		{
			// The reverse of the coverage test in
			// Con2ndFsEnableAndTypeIIAndFsTypeIsPersonalityAndCoverageTypeNotSmartZone_External:
			// applicable only for the two SmartZone coverage values. With the system or equipment
			// unselected it is applicable.
			IRecord system = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
			if (system != null)
			{
                IRecord TrkSysFixedNetworkEquipmentRecord = (system.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
				if (TrkSysFixedNetworkEquipmentRecord == null)
				{
					return true;
				}
				var coverageType = TrkSysFixedNetworkEquipmentRecord.GetField("TrkSysGeneralCoverageType_A7782") as IListField;

				return (coverageType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key 
					|| coverageType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key);
			}
			return true;
		}

 		/// <summary>
		/// Constraint of CommonTrkPerAnnouncementGroupAnnouncementGroup_A7444Valid:
		/// If band is set to be 7800MHZ then the AGAnnouncementGroupID range is 1-507 and 512-4095
		/// </summary>
		/// <param name="self"></param>
		///  
		[HostNode("Valid", "TrkPerAnnouncementGroupAnnouncementGroup_A7444")]
		[ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConAnnouncementGroupValid(INode self)
		{
            // The range depends on the equipment band, and each band has its own error code; with
            // the system or equipment unselected, any value passes. Example: 510 fails on the
            // 700/800 band with _Invalid1 but passes on any other band, while 0 fails on both.
            IRecord system = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
            IIntegerField CurField = self as IIntegerField;
		    if (system != null)
		    {
                IRecord TrkSysFixedNetworkEquipmentRecord = (system.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;

		        if (TrkSysFixedNetworkEquipmentRecord != null)
		        {
                    if ((TrkSysFixedNetworkEquipmentRecord.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField).Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key)
                    {
                        // The value is cast to int before comparing. The three conditions catch
                        // values below 1, the gap 508 to 511, and values above 4095.
                        if (((int)CurField.Value < 1) || ((507 < (int)CurField.Value) && ((int)CurField.Value < 512)) || ((int)CurField.Value > 4095))
                        {
                            self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAnnouncementGroup_A7444_Invalid1);
                            return false;
                        }
                    }
		            else
		            {
		                // On bands other than 700/800, only values below 1 or above 4095 fail.
		                if (((int)CurField.Value < 1) || ((int)CurField.Value > 4095))
		                {
		                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerAnnouncementGroupAnnouncementGroup_A7444_Invalid2);
		                    return false;
		                }
		            }

		        }
		    }
			return true;
		}

		/// <summary>
		/// Constraint of CommonTrkEmerProfGeneralVoiceSignalType:
		/// If the Primary or Secondary Failsoft personality is configured to be a 700/800MHz P25 Personality, Digital Emergency should be not selectable
		/// 
		/// </summary>
		/// <param name="self"></param>
		///  /// <param name="value"></param>
		[HostNode("Valid_ItemValue", "TrkEmerProfGeneralVoiceSignalType_A7500")]
		[ReferSet("CommonTypeIITrunkingSystem")]
		[ReferSet("CommonTypeIIFixedNetworkEquipment")]
		[ProductCPVersion(Version = "14.00.00", Product = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.IMPRES)]
		public static bool ConTrkPerIsTypeIINot900MDigital(INode self, string value)
		{
			// Rejects the Digital candidate only when the equipment band is the 900 value. flag
			// holds the pass result and is returned as false on failure; an unselected system or
			// equipment passes.
			IRecord system = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
			bool flag = false;
			if (system != null)
			{
                IRecord TrkSysFixedNetworkEquipmentRecord = (system.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
				if (TrkSysFixedNetworkEquipmentRecord == null)
				{
					return true;
				}
				IListField frequencyBandField = TrkSysFixedNetworkEquipmentRecord.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;

				flag =  !(value == TrkEmerProfGeneralVoiceSignalType_A7500_Lov.ID_DIGITAL.Key
					  && frequencyBandField.Value == TrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key);
				if ( !flag)
				{
					self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralEmergencyProfileDigitalEmergency_A16163_Invalid);
					return flag;
				}
			}
			return true;
		}

		/// <summary>
		/// Constraint of CommonTrkPerAnnouncementGroupAGVoiceSignalType:
		/// If system linked to the AG announcementGroup:4095(NoneID) is selected , the voice signal type of AG announcement group:DIGITAL is Not Applicable.
		/// If the Primary Failsoft personality is configured to be a 700/800MHz P25 Personality, Digital Emergency should be not selectable.
		/// </summary>
		/// <param name="self"></param>
		/// <param name="value"></param>
		///  
		[HostNode("Valid_ItemValue", "TrkPerAnnouncementGroupAGVoiceSignalType_A7478")]
		[ReferSet("CommonTypeIITrunkingSystem")]
		[ReferSet("CommonTypeIIFixedNetworkEquipment")]
		[ProductCPVersion(Version = "14.00.00", Product = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.IMPRES)]
		public static bool ConAGIsNot900MDigital(INode self, string value)
		{
			// Same 900-band digital rule for the AG voice type, with two differences. An
			// announcement group of 4095 exempts the AG from the rule, and a failure sends no
			// error message and simply returns false.
			IRecord system = (self.GetSibling("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
			if (system != null)
			{
                IRecord TrkSysFixedNetworkEquipmentRecord = (system.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
				if (TrkSysFixedNetworkEquipmentRecord == null)
				{
					return true;
				}
				IListField frequencyBandField = TrkSysFixedNetworkEquipmentRecord.GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
				return !((self.GetSibling("TrkPerAnnouncementGroupAnnouncementGroup_A7444") as IIntegerField).Value != 4095
					&& value == TrkPerAnnouncementGroupAGVoiceSignalType_A7478_Lov.ID_DIGITAL.Key
					&& frequencyBandField.Value == TrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key);
			}
			return true;
		}

        /// <summary>
        /// Constraint of CommonTrkPerGeneralTimeOutTimersec:
        /// in 4000XH, range is 1-60
        /// </summary>
        /// <param name="self"></param>
        /// 
        [HostNode("Valid", "TrkPerGeneralTimeOutTimersec_A9379")]
        [ReferSet("VirtualRadioModel")]
        [ProductCPVersion(Version = "14.00.00")]
        public static bool ConTrkTimeOutTimerValid(INode self)
        {
            // The range applies only when the model check on the VirtualRadioModel record returns
            // true: 0 and anything above 60 fail. For other models any value passes here.
            IIntegerField curField = self as IIntegerField;
            var virtualRadioModelRecord = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            if (Common.RadioFeatures.Constraints.UtilityMack.IsAPX4000XH(virtualRadioModelRecord))
            {
                if ((int)curField.Value == 0 || (int)curField.Value > 60)
                {
                    self.SendInvalidError(CPSErrorCodes.CommonTrkPerGeneralTimeOutTimersec_A9379_Invalid);
                    return false;
                }
            }
            return true;
        }

		/// <summary>
		/// Constraint of CommonTrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz
		/// User need match the Tx value to AG failsoft Rx value
		/// </summary>
		/// <param name="self"></param>
		[HostNode("PassiveValueSetter", "TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583", Enforced = false)]
		[ReferSet("RadioWide")]
		[ReferSet("RxFrequencySplit")]
		public static void conSetValueAGFailsoftTxFrequency(INode self)
		{
			// Passive setter: derives a Tx value from the AG failsoft Rx field using the Rx split
			// rows. The boolean passed to the utility depends on how the codeplug version compares
			// with R14.00.00.
			string curCPversion = self.Document.CodeplugVersion;
			// refValue is an out argument, so the utility assigns it. Unlike the three setters
			// below, this one ignores the utility's bool result and writes whenever the assigned
			// value is positive.
			decimal refValue = -1;
            var tmpRefSet = (self.GetRecSetOfTopLevel("RadioWide")[0]) as INodePath;
            IRecSet rxfreqRecSet = tmpRefSet.GetRecSetFromSelf("RxFrequencySplit");
			IDecimalField AGFailsoftRxFreqField = self.GetSibling("TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582") as IDecimalField;

			// Codeplugs that CompareVersion ranks before R14.00.00 pass false; R14.00.00 and later
			// pass true. The other three setters switch at R15.00.00 instead.
			if (BL.Utility.GlobalUtility.CompareVersion(curCPversion, "R14.00.00") < 0)
			{
                ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(rxfreqRecSet, AGFailsoftRxFreqField, false, out refValue);
			}
			else
			{
                ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(rxfreqRecSet, AGFailsoftRxFreqField, true, out refValue);
			}

			// A refValue of zero or below leaves the Tx field untouched.
			if (refValue > 0)
				(self as IDecimalField).Value = refValue;
		}

		/// <summary>
		/// Constraint of CommonTrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz
		/// User need match the Tx value to AG failsoft Rx value
		/// </summary>
		/// <param name="self"></param>
		[HostNode("PassiveValueSetter", "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903", Enforced = false)]
		[ReferSet("RadioWide")]
		[ReferSet("RxFrequencySplit")]
		public static void conSetValueAGSecondaryTxFrequency(INode self)
		{
			// Secondary AG Tx setter; it writes refValue whenever the utility returns true,
			// whatever the value's sign.
			string curCPversion = self.Document.CodeplugVersion;
			decimal refValue = -1;
            var tmpRefSet = (self.GetRecSetOfTopLevel("RadioWide")[0]) as INodePath;
            IRecSet rxfreqRecSet = tmpRefSet.GetRecSetFromSelf("RxFrequencySplit");
			IDecimalField AGFsRxFreqField = self.GetSibling("TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895") as IDecimalField;

			bool result = false;
			// The version switch is at R15.00.00 here, one major version later than the primary AG
			// setter.
			if (BL.Utility.GlobalUtility.CompareVersion(curCPversion, "R15.00.00") < 0)
			{
				result = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(rxfreqRecSet, AGFsRxFreqField, false, out refValue);
			}
			else
			{
				result = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(rxfreqRecSet, AGFsRxFreqField, true, out refValue);
			}

			if (result)
				(self as IDecimalField).Value = refValue;
		}

		/// <summary>
		/// Constraint of conSetValueTypeIIFailsoftbyPerTxFrequency
		/// User need match the Tx value to Type II  failsoft Rx value
		/// </summary>
		/// <param name="self"></param>
		[HostNode("PassiveValueSetter", "TrkPerGeneralTxFrequencyMHz_A9413", Enforced = false)]
		[ReferSet("RadioWide")]
		[ReferSet("RxFrequencySplit")]
		public static void conSetValueTypeIIFailsoftbyPerTxFrequency(INode self)
		{
			// Primary Tx setter that follows the Type II failsoft Rx field; the version switch is
			// at R15.00.00 and the write is gated on the utility's bool result.
			string curCPversion = self.Document.CodeplugVersion;
			decimal refValue = -1;
			bool result = false;
            var tmpRefSet = (self.GetRecSetOfTopLevel("RadioWide")[0]) as INodePath;
            IRecSet rxfreqRecSet = tmpRefSet.GetRecSetFromSelf("RxFrequencySplit");
			IDecimalField rxFreqField = self.GetSibling("TrkPerGeneralRxFrequencyMHz_A8910") as IDecimalField;
			if (BL.Utility.GlobalUtility.CompareVersion(curCPversion, "R15.00.00") < 0)
			{
                result = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(rxfreqRecSet, rxFreqField, false, out refValue);
			}
			else
			{
                result = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(rxfreqRecSet, rxFreqField, true, out refValue);
			}

			// The Tx field is written only when the utility reports a match.
			if (result)
				(self as IDecimalField).Value = refValue;
		}

		/// <summary>
		/// Constraint of conSetValueTypeIIFailsoftbyPerSecondaryTxFrequency
		/// User need match the Tx value to Type II secondary failsoft Rx value
		/// </summary>
		/// <param name="self"></param>
		[HostNode("PassiveValueSetter", "TrkPerGeneralSecondaryTxFrequencyMHz_A12902", Enforced = false)]
		[ReferSet("RadioWide")]
		[ReferSet("RxFrequencySplit")]
		public static void conSetValueTypeIIFailsoftbyPerSecondaryTxFrequency(INode self)
		{
			// Secondary Tx setter that follows the Type II secondary failsoft Rx field, with the
			// same R15.00.00 switch and bool gate as the primary setter.
			string curCPversion = self.Document.CodeplugVersion;
			decimal refValue = -1;
			bool result = false;
            var tmpRefSet = (self.GetRecSetOfTopLevel("RadioWide")[0]) as INodePath;
            IRecSet rxfreqRecSet = tmpRefSet.GetRecSetFromSelf("RxFrequencySplit");
			IDecimalField rxFreqField = self.GetSibling("TrkPerGeneralSecondaryRxFrequencyMHz_A8904") as IDecimalField;

			if (BL.Utility.GlobalUtility.CompareVersion(curCPversion, "R15.00.00") < 0)
			{
                result = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(rxfreqRecSet, rxFreqField, false, out refValue);
			}
			else
			{
                result = ConstraintUtility.CheckTxFreqValueMatchRxFreqValue(rxfreqRecSet, rxFreqField, true, out refValue);
			}

			// The Tx field is written only when the utility reports a match.
			if (result)
				(self as IDecimalField).Value = refValue;
		}


		/// <summary>
		/// Constraint of CommonTrkPerTrkSysAmssSmartNetSZ_IgnoreSiteResourcePreference
		/// Phase2 TK+AMSS where entire system Site Preference Characteristic is set to Ignore Site Resource Preferences
		/// </summary>
		/// <param name="self"></param>
		///  /// <param name="value"></param>
		[HostNode("PreCheck4SetValue", "TrkPerGeneralSystem_A9237")]
		[ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("CommonTypeIIFNETalkgroup")]
        public static bool SystemChange_precheck(INode self, string value)
		{
            // Runs before the system reference changes, and value holds the candidate system
            // record's UUID. The scan fails only when the matching system has an equipment record
            // whose CommonTypeIIFNETalkgroup set is empty; a system without equipment, or a UUID
            // matching no record, passes.
            bool result = true;
            // Scans every CommonTypeIITrunkingSystem record, because value is a UUID string rather
            // than a record.
            var trkSysRecords = ((INodePath)self).GetRecSetOfTopLevel("CommonTypeIITrunkingSystem");
            foreach (var refRecord in trkSysRecords)
            {
                if (refRecord.UUID == value)//Find the selected system.
                {
                    var fneRefField = (refRecord.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField);
                    if (fneRefField != null)
                    {
                        var fneRecord = fneRefField.SelRecord;
                        if(fneRecord!=null){
                    if (((INodePath)fneRecord).GetRecSetFromSelf("CommonTypeIIFNETalkgroup").TotalNum < 1)
                    {
                        result = false;
                        // break stops scanning after the first failing match.
                        break;
                    }
                        }
                    }
                }
            }
			if (!result)
			{
				// The warning is posted only on failure, as a volatile message at Warn level, and
				// the same result is then returned.
				self.PostVolatileMessage(BL.Core.Interface.MessageLevel.Warn, CPSErrorCodes.CommonTrkPerTrkSysAmssSmartNetSZ_IgnoreSiteResourcePreference_A8239_Change);
			}
            return result;
		}
	}
}
