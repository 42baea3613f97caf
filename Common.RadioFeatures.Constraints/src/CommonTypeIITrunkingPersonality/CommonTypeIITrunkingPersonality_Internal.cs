using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using Common.RadioFeatures.Consts;
using Pritatro.Common.CustomException;
using Common.RadioFeatures.Utility;
using ASTRO.RadioFeatures.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using ASTRO.RadioFeatures.Consts;

namespace Common.RadioFeatures.Constraints.CommonTypeIITrunkingPersonality
{
    [ConstraintSettingClassAttribute("CommonTypeIITrunkingPersonality", ConstraintLevel.Internal)]
    public static class CommonTypeIITrunkingPersonality_Internal
    {
        /// <summary>
        /// [Report number:19924]FailsoftType 'Personality' to show 'Secondary FS Rx/Tx' when FailSoft value disabled
        /// Constrain of Secondary FailSoft
        /// </summary>
        [HostNode("Applicable", "TrkPerGeneralSecondaryRxFrequencyMHz_A8904")]
        public static bool Con2ndFsEnableAndTypeIIAndFsTypeIsPersonalityAndCoverageTypeNotSmartZone_Internal(INode self)
        {
            IListField failTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralFailsoftType_A8599) as IListField;

            IBoolField secondaryFSSibling = self.GetSibling("TrkPerGeneralSecondaryFailsoft_A19991") as IBoolField;

            return failTypeSibling.Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_PERSONALITY.Key &&
                    secondaryFSSibling.Value;
        }

        [HostNode("Applicable", CommonModelConsts.TrkPerGeneralRxFrequencyMHz_A8910)]
        [HostNode("Applicable", "TrkPerGeneralSecondaryFailsoft_A19991")]
        public static bool ConTrkPerFailsoftTypeIsPersonalityAndTrkPerTypeIsTypeIIAndTrkSysAmssSelIsNotSmartZone_Internal(INode self)
        {
            INode failTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralFailsoftType_A8599) as IListField;
            return ((IListField)failTypeSibling).Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_PERSONALITY.Key;
        }

        /// <summary>
        /// [Report number:19368]TRKEP_EMERTY field constraint modify bug.
        /// </summary>
        [HostNode("Applicable", CommonModelConsts.TrkEmerProfGeneralKeySelect_A8970)]
        public static bool conTgKeyApplicable_Internal(INode self)
        {
            IListField clearSecurityItemIDSib = self.GetSibling(CommonModelConsts.TrkEmerProfGeneralSecureClearStrapping_A9092) as IListField;
            return clearSecurityItemIDSib.Value != CommonTrkEmerProfGeneralSecureClearStrapping_A9092_Lov.ID_CLEAR.Key;
        }

        #region G18 Emergency Revert

        /// <summary>
        /// [Report number: N/A]Add above G18 task
        /// Check current radio whether support emergency profile.
        /// </summary>
        [HostNode("Applicable",CommonModelConsts.TrkPerGeneralEmergencyRevertType_A41914)]
        [HostNode("Editable", CommonModelConsts.TrkPerGeneralEmergencyRevertType_A41914)]
        public static bool ConTrkEmergencyTypeApplcaible_Internal(INode self)
        {
            IRefField emergencyIDSibling = self.GetSibling(CommonModelConsts.TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980) as IRefField;

            return !emergencyIDSibling.IsValuePrepend;
        }

        /// <summary>
        /// [Report number: N/A]Add above G18 task or revert zone and revert channel
        /// Because revert zone and revert channel are same with current zone and channel.
        /// Check current radio whether support emergency profile.
        /// If does not support emergency profile, then disabled revert type filed;
        ///    support emergency profile, then judge revert type value.
        /// </summary>
        [HostNode("Applicable",CommonModelConsts.TrkPerGeneralRevertZone_A41916)]
        [HostNode("Editable", CommonModelConsts.TrkPerGeneralRevertZone_A41916)]
        [HostNode("Applicable", CommonModelConsts.TrkPerGeneralRevertChannel_A41917)]
        [HostNode("Editable", CommonModelConsts.TrkPerGeneralRevertChannel_A41917)]
        
        public static bool ConTrkEmergencyRevertZoneApplicable_Internal(INode self)
        {
            IRefField emergencyIDSibling = self.GetSibling(CommonModelConsts.TrkPerLabtoolTrunkingEmergencyProfileCompositeItemID_A19980) as IRefField;
            IListField revertTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralEmergencyRevertType_A41914) as IListField;

            return !emergencyIDSibling.IsValuePrepend
                && revertTypeSibling.Value == CommonTrkPerGeneralEmergencyRevertType_A41914_Lov.ID_SYSTEMREVERT.Key;
        }

        /// <summary>
        /// [Report number: N/A]Add above G18 task or revert channel
        /// Revert channel value should be non-None;
        /// </summary>
        [HostNode("Valid_PrependValue", CommonModelConsts.TrkPerGeneralRevertChannel_A41917)]
        public static bool ConTrkEmergencyRevertChannelValid_PrependValue(INode self, string value)
        {
            if (value == CommonTrkPerGeneralRevertChannel_A41917_Lov.ID_NONE_1.Key)
            {
                self.SendInvalidError(CPSErrorCodes.TrkPerRevertChannelIsNone_Error);
                return false;
            }

            return true;
        }

        #endregion G18 Emergency Revert

        /// <summary>
        /// [Report number: 7440]Valid channels for AnnGrp
        /// 
        /// Usage: TypeII TRK Personality, field - AnnouncementGroupAGVoiceSignalingType
        ///                                        AnnouncementGroupAGSecureClearStrapping
        ///                                        AnnouncementGroupAGFailsoftRxFrequencyMHz
        /// 
        /// only when announcement group is not none, the constain of TypeII_TRK_Per_AGVOICESIGNALING, 
        /// TypeII_TRK_Per_AGSECURITY and TypeII_TRK_Per_AGFSRXFREQ to be constrained; 
        /// 
        /// when announcement Group is none, the three TypeII_TRK_Per_AGVOICESIGNALING, 
        /// TypeII_TRK_Per_AGSECURITY and TypeII_TRK_Per_AGFSRXFREQ to be jumped over from constrain checking.
        /// Copy from Valid_X channel checking
        /// 
        /// Enable:          Secure_Strapping,    RX_FREQ,        Secondary_FailSoft,     VoiceSingalType
        /// AnnouncementGrp   Done1                 Done2            Done3                   Done5
        /// AG_Failsoft       Done1                 Done2            Done3                  Done6
        /// AG_Second_FS      Done1                 Done2            Done3                   Done7
        ///   - Done1&2&3  = ConAnnouncementGroupIsNotNoneAndTrkPerTypeII
        ///   - Done5      = ConAnnouncementGroupIsNotNone
        ///   - Done6      = ConAnnGrpFsIsEnabledAndAnnounGrpIsNotNoneAndFsTypeIsTlkgrp
        ///   - Done7      = conAGSecondaryTxFreqApplicability_Internal 
        /// </summary>
        [HostNode("Applicable", CommonModelConsts.TrkPerAnnouncementGroupAGVoiceSignalType_A7478)] /// Done5
        [HostNode("Applicable", CommonModelConsts.TrkPerAnnouncementGroupAGSecureClearStrapping_A9089)]
        [HostNode("Applicable", CommonModelConsts.TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582)]
        [HostNode("Applicable", "TrkPerAnnouncementGroupAGSecondaryFailsoft_A19990")]
        public static bool ConAnnouncementGroupIsNotNoneAndTrkPerTypeII(INode self)
        {
            INode annGrpIdSibling = self.GetSibling(CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroup_A7444) as IIntegerField;
            return ((IIntegerField)annGrpIdSibling).Value != 4095;
        }

        [HostNode("ValueConverterToSetValue", CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroup_A7444)]
        public static int ConAnnouncementGroupValid_ConvertBack(INode self, int value)
        {   /// None
            int AnnouncementGroupMAX = 4095;
            int AnnouncementGroupNone = 0;

            if (value == AnnouncementGroupNone)
            {
                return AnnouncementGroupMAX;
            }
            else
            {
                return value;
            }
        }


        /// <summary>
        /// [Report number: 7440]Valid channels for AnnGrp
        /// 
        /// Usage: TypeII TRK Personality, field - AnnouncementGroupAGFailsoftName_A8597
        ///                                        AnnouncementGroupAGFailsoftTxFrequencyMHz
        /// 
        /// only when parental field - AnnouncementGroup_A7444 != None and 
        /// FailsoftType == Talkgroup to constrain the field TypeII_TRK_Per_AGFSTXFREQ
        /// 
        /// Enable:          FSTXFREQ        Failsoft field         Failsoft Type
        /// AnnouncementGrp   Done1               -                     Done2
        /// AG_Failsoft       Done1               Done3                 Done4
        /// AG_Second_FS      Done1               Done5                 Done6
        ///    - Done1  = ConAnnouncementGroupIsNotNoneAndTrkPerTypeII
        ///    - Done2  = ConFSTypeIsTalkgroupAndAnnGrpIsNotNone
        ///    - Done3  = ConAnnGrpIsNotNoneTCH
        ///    - Done4  = ConFSTypeIsTalkgroupAndAnnGrpIsNotNone
        ///    - Done5  = ConAnnGrpIsNotNoneTCH
        ///    - Done6  = ConAnnGrpFsIsEnabledAndAnnounGrpIsNotNoneAndFsTypeIsTlkgrp
        /// </summary>
        [HostNode("Applicable", CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroupFailsoft_A8597)]
        public static bool ConFSTypeIsTalkgroupAndAnnGrpIsNotNone(INode self)
        {
            INode annGrpIdSibling = self.GetSibling(CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroup_A7444) as IIntegerField;
            INode failsoftTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralFailsoftType_A8599) as IListField;

            return ((IListField)failsoftTypeSibling).Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_TALKGROUP.Key // Done2 or Done4
                && ((IIntegerField)annGrpIdSibling).Value != 4095;                                                      //    &&  Done1
        }

        [HostNode("Applicable", CommonModelConsts.TrkPerAnnouncementGroupAGFailsoftRxFrequencyMHz_A9582)]
        [HostNode("Applicable", "TrkPerAnnouncementGroupAGSecondaryFailsoft_A19990")]
        public static bool ConAnnGrpFsIsEnabledAndAnnounGrpIsNotNoneAndFsTypeIsTlkgrp(INode self)
        {
            INode isFsEnableSibling = self.GetSibling(CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroupFailsoft_A8597) as IBoolField;
            INode failsoftTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralFailsoftType_A8599) as IListField;

            return ((IListField)failsoftTypeSibling).Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_TALKGROUP.Key //Done2
                && ((IBoolField)isFsEnableSibling).Value;                                                    //   && Done3
        }

        [HostNode("Applicable", CommonModelConsts.TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583)]
        [HostNode("Editable", CommonModelConsts.TrkPerAnnouncementGroupAGFailsoftTxFrequencyMHz_A9583)]
        public static bool conAGFailsoftTxFreqApplicability_Internal(INode self)
        {
            INode annGrpIdSibling = self.GetSibling(CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroup_A7444) as IIntegerField;
            INode failsoftTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralFailsoftType_A8599) as IListField;
            INode isFsEnableSibling = self.GetSibling(CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroupFailsoft_A8597) as IBoolField;
            return ((IBoolField)isFsEnableSibling).Value
                && ((IListField)failsoftTypeSibling).Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_TALKGROUP.Key // Done2 or Done4
                && ((IIntegerField)annGrpIdSibling).Value != 4095;                                                      //    &&  Done1
        }

        [HostNode("Applicable", "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")]
        [HostNode("Editable", "TrkPerAnnouncementGroupAGSecondaryFSTxFrequencyMHz_A12903")]
        [HostNode("Applicable", "TrkPerAnnouncementGroupAGSecondaryFSRxFrequencyMHz_A8895")]
        public static bool conAGSecondaryTxFreqApplicability_Internal(INode self)
        {
            INode annGrpIdSibling = self.GetSibling(CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroup_A7444) as IIntegerField;
            INode failsoftTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralFailsoftType_A8599) as IListField;
            INode isFsEnableSibling = self.GetSibling(CommonModelConsts.TrkPerAnnouncementGroupAnnouncementGroupFailsoft_A8597) as IBoolField;
            INode isSecondarFSEnSib = self.GetSibling("TrkPerAnnouncementGroupAGSecondaryFailsoft_A19990") as IBoolField;
                    
            return ((IBoolField)isFsEnableSibling).Value
                && ((IBoolField)isSecondarFSEnSib).Value
                && ((IListField)failsoftTypeSibling).Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_TALKGROUP.Key // Done2 or Done4
                && ((IIntegerField)annGrpIdSibling).Value != 4095;                                                      //    &&  Done1
        }

        /// <summary>
        /// [Report number:19495]PVT and TG unit ID non-auto increase.
        /// </summary>
        [HostNode("Applicable", CommonModelConsts.TrkPerCallPagePrivateCallOperation_A8759)]
        public static bool ConPrivateCallTypeIsNotNone(INode self)
        {
            IListField privateCallTypeSibling = self.GetSibling(CommonModelConsts.TrkPerCallPagePrivateCallType_A8760) as IListField;
            return privateCallTypeSibling.Value != CommonTrkPerCallPagePrivateCallType_A8760_Lov.ID_DISABLED.Key;
        }

        /// <summary>
        /// [Report number:19396]UVCH capacity
        /// Enable drop down call alert list if the Private Call type is not set to disable.
        /// If private type set to standard telephone interconnect but does not support 'Response Only', drop down call alert list to disable.
        ///        
        /// </summary>
        // valid when private call operation is private call or tone private call
        [HostNode("Valid_ItemValue", CommonModelConsts.TrkPerCallPagePrivateCallOperation_A8759)]
        public static bool conPvtCallOperNotRespOnlyOrPvtCallTypeNotPcWithCa(INode self, string value)
        {
            IListField privatecallTypeSibling = self.GetSibling(CommonModelConsts.TrkPerCallPagePrivateCallType_A8760) as IListField;

            if (value == CommonTrkPerCallPagePrivateCallOperation_A8759_Lov.ID_RESPONLY.Key &&
               privatecallTypeSibling.Value == CommonTrkPerCallPagePrivateCallType_A8760_Lov.ID_PCWITHCA.Key)
            {
                self.SendInvalidError(CPSErrorCodes.TrkPerPvtCallRespOnlyWithPcWithCa_Error);

                return false;
            }

            return true;
        }

        /// <summary>
        /// [Report number:19895]Call alert field.
        /// [Report number:20156]Correct task 19895 checking.
        /// </summary>
        [HostNode("Applicable", CommonModelConsts.TrkPerCallPageInCallUserAlertEnable_A9434)]
        public static bool ConTrkCallAlertIsNotDisabled(INode self)
        {
            IListField alertTypeSib = self.GetSibling(CommonModelConsts.TrkPerCallPageCallAlertPageOperation_A7597) as IListField;
            return alertTypeSib.Value != CommonTrkPerCallPageCallAlertPageOperation_A7597_Lov.ID_DISABLED.Key;
        }
        [HostNode("Applicable", CommonModelConsts.TrkPerCallPageAutomaticCallAlert_A9754)]
        public static bool ConEnhancedPrivateCallWithCallAlertEnabled(INode self)
        {
            IListField privatecallTypeSibling = self.GetSibling(CommonModelConsts.TrkPerCallPagePrivateCallType_A8760) as IListField;
            return privatecallTypeSibling.Value == CommonTrkPerCallPagePrivateCallType_A8760_Lov.ID_PCWITHCA.Key;
        }

        /// <summary>
        /// [Report number:]Application of Hot List for Private Call and Call Alert
        /// </summary>
        [HostNode("Applicable", CommonModelConsts.TrkPerCallPageHotListItemID_A19982)]
        public static bool conOperationOrTypeIsNotDisabled(INode self)
        {
            IListField privatecallTypeSibling = self.GetSibling(CommonModelConsts.TrkPerCallPagePrivateCallType_A8760) as IListField;
            IListField alertTypeSib = self.GetSibling(CommonModelConsts.TrkPerCallPageCallAlertPageOperation_A7597) as IListField;

            return privatecallTypeSibling.Value != CommonTrkPerCallPagePrivateCallType_A8760_Lov.ID_DISABLED.Key
                || alertTypeSib.Value != CommonTrkPerCallPageCallAlertPageOperation_A7597_Lov.ID_DISABLED.Key;
        }

        #region Constraint for Scan

        /// <summary>
        /// [Report number: ]Bug fix: field 'TrkPerGeneralAutomaticScan_A7528' enable despite do not select scan member/send vote.
        /// Automatic scan, only when PersScan_v15.05.00, TrkPerScanMbrListIndex is not NoMembers,
        ///    when PersScan_v15.05.01, TrkPerScanMbrListIndex is not NoChoice.
        /// </summary>
        [ProductCPVersion(Product = ProductFamily.L_SERIES)]
        [HostNode("Editable", CommonModelConsts.TrkPerFeaturesAutomaticScan_A7528)]
        public static bool ConTrkPerPerScanMbrVctIndexIsNotNoChoice(INode self)
        {
            INode scanListIdx = self.GetSibling(CommonModelConsts.TrkPerFeaturesScanListSelection_A9053) as IRefField;
            return !((IRefField)scanListIdx).IsValuePrepend;
        }

        [ProductCPVersion(Product = ProductFamily.PORTABLE_CP_RADIO)]
        [HostNode("Editable", CommonModelConsts.TrkPerFeaturesAutomaticScan_A7528)]
        public static bool ConTrkPerPerScanMbrVctIndexIsNotNoChoicePCR(INode self)
        {
            INode scanListIdx = self.GetSibling("TRKP_SLITEM") as IRefField;
            return !((IRefField)scanListIdx).IsValuePrepend;
        }
        #endregion

        #region Constraint for Emergency
        [ProductCPVersion(Product = ProductFamily.PORTABLE_CP_RADIO)]
        [HostNode("Editable", CommonModelConsts.TRKEP_EMERRTCNT)]
        [HostNode("Editable", CommonModelConsts.TRKEP_TACEMER)]
        [HostNode("Editable", CommonModelConsts.TRKEP_DEFPTTID)]
        [HostNode("Editable", CommonModelConsts.TrkEmerProfGeneralTalkgroup_A8969)]
        public static bool TRKEP_EMERRTCNT_Edit(INode self)
        {
            IListField EmerhelpSiblingfield = self.GetSibling(CommonModelConsts.TRKEP_EMERTY) as IListField;
            // TRKEP_EMERHELP - Value Δ <> DISABLED
            if (EmerhelpSiblingfield.Value == CommonTRKEP_EMERTY_Lov.DISABLED.Key)
            {
                return false;
            }

            return true;
        }

        [ProductCPVersion(Product = ProductFamily.PORTABLE_CP_RADIO)]
        [HostNode("Editable", CommonModelConsts.TRKEP_EMERCONACKREQ)]
        public static bool ConsoleAckRequired_Edit(INode self)
        {
            IListField EmercallMethodSiblingfield = self.GetSibling(CommonModelConsts.TRKEP_EMERTY) as IListField;
            // TRKEP_EMERCONACKREQ - Value Δ = Alarm Call or Alarm Only
            if (EmercallMethodSiblingfield.Value != CommonTRKEP_EMERTY_Lov.ALARMCALL.Key
                && EmercallMethodSiblingfield.Value != CommonTRKEP_EMERTY_Lov.ALARMONLY.Key)
            {
                return false;
            }

            return true;
        }

        [ProductCPVersion(Product = ProductFamily.PORTABLE_CP_RADIO)]
        [HostNode("Editable", CommonModelConsts.TRKEP_EMERHOTMICEN)]
        [HostNode("Editable", CommonModelConsts.TRKEP_HMTMTXPER)]
        public static bool HotMic_Edit(INode self)
        {
            IListField EmercallMethodSiblingfield = self.GetSibling(CommonModelConsts.TRKEP_EMERTY) as IListField;
            IBoolField ConsoleAckRequired = self.GetSibling(CommonModelConsts.TRKEP_EMERCONACKREQ) as IBoolField;
            // TRKEP_EMERHOTMICEN - Value Δ = Alarm Call 
            // && TRKEP_EMERCONACKREQ - Value ∏ false => Don't require an acknowledgement
            if (EmercallMethodSiblingfield.Value == CommonTRKEP_EMERTY_Lov.ALARMCALL.Key &&
                !ConsoleAckRequired.Value)
            {
                return true;
            }

            return false;
        }

        #endregion  Constraint for Emergency

        #region Constraint for SecondaryFailsoft
        [ProductCPVersion(Product = ProductFamily.PORTABLE_CP_RADIO)]
        [HostNode("Editable", CommonModelConsts.TRKPAGTGFLELH_FSPERSFPEN)]
        [HostNode("Editable", CommonModelConsts.TRKPAGTGFLELH_FSPERPRIRXFREQ)]
        [HostNode("Editable", CommonModelConsts.TRKPAGTGFLELH_FSPERPRITXFREQ)]
        public static bool SecondaryFailsoft_Edit(INode self)
        {
            INode failsoftTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralFailsoftType_A8599) as IListField;
            // Show Personality
            if (((IListField)failsoftTypeSibling).Value != CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_PERSONALITY.Key)
            {
                return false;
            }

            return true;
        }

        [ProductCPVersion(Product = ProductFamily.PORTABLE_CP_RADIO)]
        [HostNode("Editable", CommonModelConsts.TRKPAGTGFLELH_FSPERSECTXFREQ)]
        [HostNode("Editable", CommonModelConsts.TRKPAGTGFLELH_FSPERSECRXFREQ)]
        public static bool SecondaryFrequency_MHz_Edit(INode self)
        {
            INode failsoftTypeSibling = self.GetSibling(CommonModelConsts.TrkPerGeneralFailsoftType_A8599) as IListField;
            INode msrSwitchSibling = self.GetSibling(CommonModelConsts.TRKPAGTGFLELH_FSPERSFPEN) as IBoolField;
            // Show Personality
            // Secondary FailSoft_v1.84.00 is true
            if (((IListField)failsoftTypeSibling).Value == CommonTrkPerGeneralFailsoftType_A8599_Lov.ID_PERSONALITY.Key &&
                ((IBoolField)msrSwitchSibling).Value)
            {
                return true;
            }

            return false;
        }
        #endregion Constraint for SecondaryFailsoft
    }
}
