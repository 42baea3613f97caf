/*
 * Static constraint rules for a TypeII trunking system record, each tied by its HostNode
 * attributes to one or more fields and working only on sibling fields reached through GetSibling.
 * The frequency band decides whether the channel setup fields apply, and at 900 MHz forces the
 * channel bandwidth to the 12.5 kHz choice. That bandwidth in turn decides whether the assignment
 * type and splinter channel fields can be edited. The coverage type decides where the debounce
 * timer and NID BER threshold apply, whether the failsoft connect tone can be edited, and which
 * system key type is set. The system ID is range-checked and, with the connect tone, yields the
 * labtool network ID.
 */
using BL.Core.Interface;
using BL.Core.Interface.Support;

using Pritatro.Common.CPSMetaData;
using Pritatro.Common.CustomException;
using Pritatro.Common.MetaData.Core;
using Pritatro.Common.MetaData.Core.Constraint;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.Derivation.CPS_TypeII;
using Pritatro.CommonCPS.Server.EntityModel;
using Common.RadioFeatures.Consts;



namespace Common.RadioFeatures.Constraints.CommonTypeIIFixedNetworkEquipment
{
    [ConstraintSettingClassAttribute("CommonTypeIIFixedNetworkEquipment", ConstraintLevel.LevelInternal)]
    public static class CommonTypeIIFixedNetworkEquipment_Internal
    {
        ///IF CS_TRKSYS_TYPEII_FRQBAND_A12491 == ID_P_700800MHZ
        ///Then CS_TRKSYSTYPEII_CHANASSGNTYPE_A7652, CS_TRKSYSTYPEII_NPSPACBW_A8571,CS_TRKSYSTYPEII_ISSPLINTERCHAN_A9175 is available
        [HostNode("Applicable", "TrkSysTypeIIChannelSetupChannelAssignmentType_A7652")]
        [HostNode("Applicable", "TrkSysTypeIIChannelSetupNPSPACChannelBandwidthkHz_A8571")]
        [HostNode("Applicable", "TrkSysTypeIIChannelSetupSplinterChannel_A9175")]
        public static bool ConBandSelIs700800Mhz(INode self)
        {
            // For case PCBIL00249384, PCBIL00253658  Discovered by software
            return (((self.GetSibling("TrkSysGeneralTypeIIFrequencyBand_A12491")) as IListField).Value 
                    == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_700800MHZ.Key);
 
        }

        ///IF CS_TRKSYS_TYPEII_FRQBAND_A12491 != ID_P_900MHZ
        ///Then  CS_TRKSYSTYPEII_CHANBW_A7654 is valid and available
        [HostNode("Applicable", "TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654")]
        public static bool ConBandSelIsNot900MHz(INode self)
        {
            // Any band other than 900 MHz, including one not covered by the list constants, makes
            // the bandwidth field applicable.
            return (((self.GetSibling("TrkSysGeneralTypeIIFrequencyBand_A12491")) as IListField).Value 
                    != CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key);
        }


        ///SET CS_TRKSYS_FNE_LABTOOLNETWORKID_A8565 = (SystemID & 0xFF) * 16 + connect tone value
        [HostNode("PassiveValueSetter", "TrkSysLabtoolNetworkID_A8565", Enforced = false)]
        [ProductCPVersion(Product = ProductFamily.ASTRO25)]
        public static void conSetNetworkIDSiteIDTxFrequencyBasedOnSystemType_NetworkID(INode self)
        {
            // The system ID is read as an integer and the connect tone as a list field, because
            // the tone's stored value is a string choice key rather than a number.
            IIntegerField systemID = self.GetSibling("TrkSysGeneralSystemID_A9239") as IIntegerField;
            // FindCPValueByStringValue turns the selected tone key into its numeric CP value,
            // which becomes the low part of the network ID.
            IListField connectTone = self.GetSibling("TrkSysGeneralConnectToneHz_A7710") as IListField;

            (self as IIntegerField).Value = ((systemID.Value & 0xFF) << 4) + connectTone.ValueChoiceMap.FindCPValueByStringValue(connectTone.Value);
        }

        ///<summary>
        /// Constraint Name : conSetMaxForSystemIDBasedOnSystemType
        /// </summary>
        [HostNode("Valid", "TrkSysGeneralSystemID_A9239")]
        public static bool conSetMaxForSystemIDBasedOnSystemType(INode self)
        {
            // Validates the host system ID field itself rather than a sibling.
            IIntegerField systemID = self as IIntegerField;

            // Both ends are inclusive: 1 and 65535 pass, while 0 or 65536 fail.
            if (systemID.Value >= 1 && systemID.Value <= 65535)
                return true;
            else
            {
                ((INodeInteraction)self).SendInvalidError(CPSErrorCodes.SystemID_Shared_OutOfRange);
                // The error is sent to the node before returning false, so the failure is reported
                // as well as returned.
                return false;
            }
        }


        /// <summary>
        /// Only the 900 MHz band forces a value; for every other band the current bandwidth is left
        /// untouched.
        /// </summary>
        [HostNode("PassiveValueSetter", "TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654")]
        /// <summary>
        /// Ths constraints ensure the CS_TRKSYS_TYPE2_BW_A7654 value is 12.5K if the CS_TRKSYS_TYPEII_FRQBAND_A12491 is 900MHZ
        /// </summary>
        /// <param name="self"></param>
        public static void conSetValueTxFrequencyBasedOnTypeIIFrequencyBand(INode self)
        {
            IListField typeIIFrequencyBand = self.GetSibling("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            IListField typeIIChannelBandwidth = self as IListField;

            // The value is written only when it is not already the 12.5 kHz key, so an already
            // correct field is not reassigned.
            if (typeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_P_900MHZ.Key &&
                typeIIChannelBandwidth.Value != CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key)
                typeIIChannelBandwidth.Value = CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key;
        }

        /// <summary>
        /// If 
        /// TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654= 125KHz or 250KHz, to make CS_TRKSYSTYPEII_CHANASSGNTYPE_A7652  and TrkSysTypeIIChannelSetupSplinterChannel_A9175 readable and writeable
        /// </summary>
        [HostNode("Editable", "TrkSysTypeIIChannelSetupChannelAssignmentType_A7652")]
        [HostNode("Editable", "TrkSysTypeIIChannelSetupSplinterChannel_A9175")]
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        public static bool ChannelAssignmentType_Editable(INode self)
        {
            // The bandwidth read here is the one the 900 MHz setter above may have forced to 12.5
            // kHz.
            IListField typeIIChannelBandwidth = self.GetSibling("TrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654") as IListField;

            // Any other bandwidth choice makes both host fields read-only.
            return typeIIChannelBandwidth.Value == CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_125KHZ.Key ||
                   typeIIChannelBandwidth.Value == CommonTrkSysTypeIIChannelSetupChannelBandwidthkHz_A7654_Lov.ID_P_250KHZ.Key;
        }

        //Check Trk_cov_type is OmniLink
        [HostNode("Applicable", "TrkSysGeneralRFSSDebounceTimersec_A8979")]
        public static bool ConTrkSysCvgTypeIsSmartZoneAndOmniLink(INode self)
        {
            // Only the OmniLink coverage choice counts here, unlike the NID BER rule below, which
            // also accepts the plain SmartZone choice.
            return (((self.GetSibling("TrkSysGeneralCoverageType_A7782")) as IListField).Value ==
                CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key);
        }
        //Check Trk_cov_type is OmniLink or Sz
        [HostNode("Applicable", "TrkSysDigitalFDMAFrameSyncNIDBERThreshold_A8159")]
        public static bool ConTrkSysAmssSelIsSmartZone(INode self)
        {
            IListField trkSysCvgType = (self.GetSibling("TrkSysGeneralCoverageType_A7782")) as IListField;
            // Either of the two SmartZone coverage keys makes the threshold field applicable.
            return (trkSysCvgType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key ||
                    trkSysCvgType.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key);
        }

        //When Fave coverage type was equal SmartZone Redundancy , Return true
        [HostNode("Editable", "TrkSysGeneralFailsoftConnectToneHz_A8007")]
        [ProductCPVersion(Product = ProductFamily.TypeII)]
        public static bool FailsoftConnectToneHz_Edit(INode self)
        {
            // OmniLink coverage does not enable this field; only the plain SmartZone key does.
            return ((self.GetSibling("TrkSysGeneralCoverageType_A7782") as IListField).Value ==
                                               CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key);
        }

        /// <summary>
        /// The key type follows the coverage type directly and is recomputed from it each time this
        /// setter runs.
        /// </summary>
        [HostNode("PassiveValueSetter", "TrkSysGeneralSystemKeyType_A38853")]
        public static void UpdateSystemKeyType(INode self)
        {
            // Intra-WACN roaming coverage selects the WACN key, and any other coverage value
            // selects the system key.
            string vaule = (self.GetSibling("TrkSysGeneralCoverageType_A7782") as IListField).Value == ASTRO.RadioFeatures.Consts.TrkSysGeneralCoverageType_A7782_Lov.ID_INTRAWACNROAMING.Key ?
                            ASTRO.RadioFeatures.Consts.TrkSysGeneralSystemKeyType_A38853_Lov.ID_WACNKEY.Key : ASTRO.RadioFeatures.Consts.TrkSysGeneralSystemKeyType_A38853_Lov.ID_SYSTEMKEY.Key;
            (self as IListField).Value = vaule;
        }
    }
}
