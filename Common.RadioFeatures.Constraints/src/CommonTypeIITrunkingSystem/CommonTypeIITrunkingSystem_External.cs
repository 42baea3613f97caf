namespace Common.RadioFeatures.Constraints.CommonTypeIITrunkingSystem
{
    using ASTRO.RadioFeatures.Constraints.Utility;
    using ASTRO.RadioFeatures.Consts;
    using BL.Core.Interface;
    using BL.Utility;
    using Common.RadioFeatures.Consts;
    using Pritatro.Common.CustomException;
    using Pritatro.CommonCPS.Server.EntityModel;
    using SharedUtility;
    using SharedUtility.Arguments;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Common Type II Trunking System External Constraints
    /// </summary>
    [ConstraintSettingClass("CommonTypeIITrunkingSystem", ConstraintLevel.External)]
    public static class CommonTypeIITrunkingSystem_External
    {
        #region TrkSysGeneralUnitID_A12651
        
        /// <summary>
        /// Cons the unit ID not equal AST RO25 GroupID and range check based on system type.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result</returns>
        [HostNode("Valid", "TrkSysGeneralUnitID_A12651")]
        [ReferSet("Radios")]
        [ReferSet("VirtualRadioOptions")]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool conUnitIDNotEqualASTRO25GroupIDAndRangeCheckBasedOnSystemType(INode self)
        {
            IIntegerField curField = self as IIntegerField;
            ArgOfConUnitIDNotEqualASTRO25GroupIDAndRangeCheckBasedOnSystemType_TypeII argForCheck = new ArgOfConUnitIDNotEqualASTRO25GroupIDAndRangeCheckBasedOnSystemType_TypeII();
            argForCheck.UnitID_A12651 = curField.Value.ToString(CultureInfo.InvariantCulture);
            CommonErrorCode errCode;
            SharedUtility.SharedConstrains.ShareConstraint_ConUnitIDNotEqualASTRO25GroupIDAndRangeCheckBasedOnSystemType_TypeII_01(argForCheck, out errCode);
            if (errCode == CommonErrorCode.CON_RADIO_UNITID_EQ_ASTRO25_GROUPID)
            {
                self.SendInvalidError(CPSErrorCodes.GROUP_ID_CONFLICT_REQUIRED_THIRD_PARTY_MOTADM);
                return false;
            }
            else if(errCode == CommonErrorCode.CON_RADIO_RANGE_CHECK_BASED_ON_SYSTEM_TYPE)
            {
                self.SendInvalidError(CPSErrorCodes.DUPLICATE_TALKGROUP_IN_TRKPERTALKGROUP);
                return false;
            }

            return true;
        }
        #endregion TrkSysGeneralUnitID_A12651

        #region TrkSysTypeIIChannelSetupShuffledBandPlan_A9128

        /// <summary>
        /// Applicables if has radio.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result.</returns>
        [HostNode(Attri.APPLICABLE, "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128")]
        [HostNode(Attri.APPLICABLE, "TrkSysGeneralUnitID_A12651")]
        [ReferSet("Radios", Optional = true)]
        public static bool ApplicableIfHasRadio(INode self)
        {
            return self.Document.CurRadio != null;
        }
        #endregion TrkSysTypeIIChannelSetupShuffledBandPlan_A9128

        #region TrkSysTier2DataChannelEnable_A10305

        /// <summary>
        /// Validates that the single system trigger is not used together with an existing
        /// ASTRO 25 trunking system or with the P25 common air interface.
        /// </summary>
        /// <param name="self">The current node</param>
        /// <returns>The result.</returns>
        [HostNode("Valid", "RecSet")]
        [ReferSet("VirtualRadioOptions")]
        [ReferSet("ASTRO25TrunkingSystem",Optional = true)]
        [ReferSet("CommonTypeIITrunkingSystem")]
        public static bool ConTrkPer8382CallValidityConstraint(INode self)
        {
            IRecord curRec = self.GetRadioIdentityModelOptionRecord("VirtualRadioOptions");

            IBoolField labtoolQA02811TrkSingleSysTrigger = curRec.GetField("RadInfoLabtoolQA02811TrkSingleSysTrigger_A41198") as IBoolField;
            IBoolField labtoolP25CommonAirInterface = curRec.GetField("RadInfoLabtoolP25CommonAirInterface_A42122") as IBoolField;
            if (labtoolQA02811TrkSingleSysTrigger.Value)
            {
                if (self.GetRecSetOfTopLevel("ASTRO25TrunkingSystem").Count() >= 1)
                {
                    self.SendInvalidError(CPSErrorCodes.ASTRO25_TRUNKING_SYSTEM_EXISTS);
                    return false;
                }

                if (labtoolP25CommonAirInterface.Value)
                {
                    self.SendInvalidError(CPSErrorCodes.TRUNKING_TYPE_COULD_NOT_BE_CHANGED_TO_ASTRO_WHEN_FORCE_TO_PHASE2);
                    return false;
                }
            }
            
            return true;
        }
        #endregion TrkSysTier2DataChannelEnable_A10305

        #region TrkSysFeaturesEmergencyAlarmRxIndicator_A7932

        /// <summary>
        /// the constraint here indicates that emergency alarm indication type should not be 'No Indication' when the radio is
        /// configured as receiving radio.
        /// </summary>
        /// <param name="self">The current node.</param>
        /// <returns>The result.</returns>
        [HostNode(Attri.APPLICABLE, "TrkSysFeaturesEmergencyAlarmRxIndicator_A7932")]
        [ReferSet("EmergencyWide")]
        public static bool ConEmerAlrmRxIndicTypeNotNoIndic(INode self)
        {
            return ConstraintUtility.ConEmerAlrmRxIndicTypeNotNoIndic_Common(self);
        }
        #endregion TrkSysFeaturesEmergencyAlarmRxIndicator_A7932

        #region TrkSysFeaturesDynRegroup_A7911,TrkSysFeaturesDynRegroupEqualAccessEnable_A12317

        /// <summary>
        /// constraint for zone in Dynamic Regroup zone feature must not be dynamic zone
        /// </summary>
        /// <param name="self">The current node.</param>
        /// <param name="record">The current record.</param>
        /// <returns>The result.</returns>
        [HostNode("Valid_Record", "TrkSysFeaturesZone_A9717")]
        [ReferSet("Zones")]
        [ReferSet("Channel")]
        [ReferSet("CommonTypeIITrunkingPersonality",Optional = true)]
        public static bool ConTrkSysDynRegroupZoneIsValid(INode self, IRecord record)
        {
            // zone dynamic config not support yet, so is hidden
            // the value is default False
            IBoolField zoneDynZoneEnable = record.GetField(TerminalConstants.ZnChanCfgZoneDynamicZoneEnable_A41257) as IBoolField;
            IListField chZoneAssignConfigMode = record.GetField(TerminalConstants.ZoneChannelAssignmentRSIMode_A41831) as IListField;
            if (zoneDynZoneEnable.Value || chZoneAssignConfigMode.Value != ZoneChannelAssignmentRSIMode_A41831_Lov.ID_DISABLED.Key)
            {
                self.SendInvalidError(CPSErrorCodes.ZONE_DYNAMIC_CONFIG_NOT_SUPPORT_YET);
                return false;
            }

            IRefField trkChannelRef = self.GetSibling(TerminalConstants.TrkSysFeaturesChannel_A7647) as IRefField;
            if (trkChannelRef.SelRecord != null)
            {
                // constraint for when there is a channel tgid set tot dynamic,the zone of this channel

                // must be dynamic
                if (trkChannelRef.SelRecord.GetIntraTopSetRecord("Zones") == record
                    && (trkChannelRef.SelRecord.GetField(
                    TerminalConstants.ZnChanCfgChannelsPersonality_A8698) as IRefField).CurReferSetType == "CommonTypeIITrunkingPersonality"
                    && (trkChannelRef.SelRecord.GetField(
                    TerminalConstants.ZnChanCfgChannelsTalkgroup_A9276) as IRefField).Value == ZnChanCfgChannelsTalkgroup_A9276_Lov.ID_DYN.Key)
                {
                    var curRecRefFieldList = (self.Parent as IRecord).ListAllReferFieldsInSet("CommonTypeIITrunkingPersonality");
                    foreach (var refField in curRecRefFieldList)
                    {
                        if (refField.Parent.RecSet.Name == "CommonTypeIITrunkingPersonality"
                            && refField.Parent == (trkChannelRef.SelRecord.GetField(
                            TerminalConstants.ZnChanCfgChannelsPersonality_A8698) as IRefField).SelRecord)
                        {
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// constraint for choosing zone where list field 'zone_dynamic_zone' is active
        /// </summary>
        /// <param name="self">The current node.</param>
        /// <returns>The result.</returns>
        [HostNode("Applicable", "TrkSysFeaturesChannel_A7647")]
        [ReferSet("Zones")]
        public static bool ConTrkSysDynRegrIsEnabledAndNonDynamicZone(INode self)
        {
            // zone dynamic config not support yet, so is hidden
            // the value is default False
            IRefField zoneRef = self.GetSibling(TerminalConstants.TrkSysFeaturesZone_A9717) as IRefField;
            if (zoneRef.SelRecord != null && (zoneRef.SelRecord.GetChild(
                TerminalConstants.ZnChanCfgZoneDynamicZoneEnable_A41257) as IBoolField).Value)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// constraint for choosing channel where list field 'Logical Channel Type' value is dynamic channel, and
        /// list field 
        /// 'TGID Value' is set to dynamic and zone is set to non dynamic zone
        /// </summary>
        /// <param name="self">The current node.</param>
        /// <param name="record">The record.</param>
        /// <returns>The result.</returns>
        [HostNode("Valid_Record", "TrkSysFeaturesChannel_A7647")]
        [ReferSet("Zones")]
        [ReferSet("Channel")]
        [ReferSet("CommonTypeIITrunkingPersonality")]
        public static bool ConTrkSysDynRegroupChannelIsValid(INode self, IRecord record)
        {
            IRefField curTrunkSysZoneRef = self.GetSibling(TerminalConstants.TrkSysFeaturesZone_A9717) as IRefField;
            if (curTrunkSysZoneRef.SelRecord != null && (record.GetField(
                TerminalConstants.ZnChanCfgChannelsPersonality_A8698) as IRefField).CurReferSetType == "CommonTypeIITrunkingPersonality"
                && (record.GetField(
                TerminalConstants.ZnChanCfgChannelsTalkgroup_A9276) as IRefField).Value == ZnChanCfgChannelsTalkgroup_A9276_Lov.ID_DYN.Key)
            {
                IRefField curTrkPerRef = record.GetField(TerminalConstants.ZnChanCfgChannelsPersonality_A8698) as IRefField;
                if (curTrkPerRef.SelRecord != null && (curTrkPerRef.SelRecord.GetField(
                    TerminalConstants.TrkPerGeneralSystem_A9237) as IRefField).SelRecord == self.Parent)
                {
                    return true;
                }
            }
            
            self.SendInvalidError(CPSErrorCodes.ChannelNonDynamic);

            return false;
        }


        /// <summary>
        /// constrain in Virtual N+
        /// For currentAstro25trunkingSystem site count must smaller than 48
        /// </summary>
        /// <param name="self">The current node.</param>
        /// <param name="record">The record.</param>
        /// <returns>The result.</returns>
        [HostNode("Valid_Record", "TrkSysFeaturesChannel_A7647")]
        [ReferSet("VirtualRadioModel")]
        [ReferSet("Zones")]
        [ReferSet("Channel")]
        public static bool ConTrkSysDynRegroupChannelIsValid_VirtualRadio(INode self, IRecord record)
        {
            IRecord curRec = self.GetRadioIdentityModelOptionRecord("VirtualRadioModel");
            if (curRec != null)
            {
                IIntegerField vrModelRadioIdentifier = curRec.GetField(TerminalConstants.RadInfoLabtoolProductModelIdentifier_A37178) as IIntegerField;
                if (vrModelRadioIdentifier.Value == 13 && record.RecNum > 47)
                {
                    self.SendInvalidError(CPSErrorCodes.CHANNEL_DYNAMIC_TO_UPGRADE_EXCEED_48);
                    return false;
                }
            }
            
            return true;
        }

        #endregion TrkSysFeaturesDynRegroup_A7911,TrkSysFeaturesDynRegroupEqualAccessEnable_A12317

        #region TrkSysFeaturesHearClear_A36422

        /// <summary>
        /// Cons the DVR si sen and trk hear clear app.
        /// Valid=>Applicable
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result</returns>
        [HostNode(Attri.APPLICABLE, "TrkSysFeaturesHearClear_A36422")]
        [ReferSet("DVRSWide")]
        public static bool ConDVRSIsEnAndTrkHearClearApp(INode self)
        {
            IListField curHearClear = self as IListField;
            IBoolField curRadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911 = self.GetRecSetOfTopLevel("DVRSWide")[0].GetField(
                    TerminalConstants.RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911) as IBoolField;
            //inapplicable only when Hear Clear is disabled while DVRS is enabled
            return curHearClear.Value != TrkSysFeaturesHearClear_A36422_Lov.ID_DISABLED.Key ||
                    !curRadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911.Value;
        }

        /// <summary>
        /// Cons the DVR si sen and trk hear clear valid.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <param name="itemValue">The item value.</param>
        /// <returns>The result</returns>
        [HostNode("Valid_ItemValue", "TrkSysFeaturesHearClear_A36422")]
        [ReferSet("DVRSWide")]
        public static bool ConDVRSIsEnAndTrkHearClearValid(INode self, string itemValue)
        {
            IBoolField curRadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911 = self.GetRecSetOfTopLevel("DVRSWide")[0].GetField(
                    TerminalConstants.RadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911) as IBoolField;
            //if Hear Clearcapable is not selected as DVRS, then DVRSEnable can not be enabled
            if (itemValue != TrkSysFeaturesHearClear_A36422_Lov.ID_DISABLED.Key && curRadErgoWideDigitalVehicularRepeaterSystemDVRSHardwareEnable_A7911.Value)
            {
                self.SendInvalidError(CPSErrorCodes.DVRS_ENABLED_CONFLICT_WITH_OTHER_DIGITAL_TALKAROUND);
                return false;
            }

            return true;
        }

        #endregion TrkSysFeaturesHearClear_A36422

        #region TrkSysSecureMultikeyDESXLTxRxDefault_A7833
        /// <summary>
        /// Cons the sec operation is hardware.
        /// Applicable
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result</returns>
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyDESXLTxRxDefault_A7833")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyDynamicAGKeySelect_A7914")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyDynamicTalkgroupKeySelect_A7918")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyFailsoftKeySelect_A8012")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyInterconnectKeySelect_A8298")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyPatchKeySelect_A8694")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyPrivateCallKeySelect_A8757")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeySystemWideKeySelect_A9253")]
        [ReferSet("SecureWide")]
        public static bool ConSecOperationIsHardware(INode self)
        {
            return (self.GetRecSetOfTopLevel("SecureWide")[0].GetField(
                "SecWideGeneralSecureOperation_A9067") as IListField).Value == SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Key;
        }

        /// <summary>
        /// Cons the sec operation is hardware for secure on secure off.
        /// Applicable
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result</returns>
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyFailsoftSecureClearStrapping_43479")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyPrivateCallSecureClearStrapping_43477")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyInterconnectSecureClearStrapping_43478")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyDynamicSecureClearStrapping_43489")]
        [ReferSet("SecureWide")]
        [ProductCPVersion(Version = "17.00.00")]
        public static bool ConSecOperationIsHardwareForSecureClearStrapping(INode self)
        {
            return ConSecOperationIsHardware(self);
        }

        /// <summary>
        /// Cons the total hardware or ADP and TRK sys type apco.
        /// Applicable
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result</returns>
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyFailsoftKeySelect_A8012")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyInterconnectKeySelect_A8298")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyPatchKeySelect_A8694")]
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyPrivateCallKeySelect_A8757")]
        [ReferSet("VirtualRadioOptions")]
        [ProductCPVersion(Version = "-17.00.00")]
        public static bool ConHWOrADPAndTrkSysTypeApco_Radio(INode self)
        {
            IRecord curRec = self.GetRecSetOfTopLevel("VirtualRadioOptions")[0];
            IBoolField labtoolH38G51Smartzone = curRec.GetField(
                TerminalConstants.RadInfoLabtoolH38G51Smartzone_A8185) as IBoolField;
            IBoolField labtoolH37G50Smartnet = curRec.GetField(
                TerminalConstants.RadInfoLabtoolH37G50Smartnet_A8184) as IBoolField;
            return labtoolH38G51Smartzone.Value || labtoolH37G50Smartnet.Value;
        }

        /// <summary>
        /// Cons the total hardware or ADP and TRK sys type apco.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>bool value to describe if the constraint is false or true</returns>
        [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeySystemWideKeySelect_A9253")]
        [ReferSet("VirtualRadioOptions")]
        public static bool ConHWOrADPAndTrkSysTypeApco_Radio_SystemWideKeySelect(INode self)
        {
            IRecord curRec = self.GetRecSetOfTopLevel("VirtualRadioOptions")[0];
            IBoolField labtoolH38G51Smartzone = curRec.GetField(
                TerminalConstants.RadInfoLabtoolH38G51Smartzone_A8185) as IBoolField;
            IBoolField labtoolH37G50Smartnet = curRec.GetField(
                TerminalConstants.RadInfoLabtoolH37G50Smartnet_A8184) as IBoolField;
            return labtoolH38G51Smartzone.Value || labtoolH37G50Smartnet.Value;
        }
        #endregion TrkSysSecureMultikeyDESXLTxRxDefault_A7833

        #region TrkSysGeneralNonAdjacentSiteSearch_A8568,TrkSysSiteAliasSiteAliasEnale_A9148

        /// <summary>
        /// Cavs the trk sys if amss is smart zone.
        /// Applicable
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result</returns>
        [HostNode(Attri.APPLICABLE, "TrkSysGeneralNonAdjacentSiteSearch_A8568")]
        [HostNode(Attri.APPLICABLE, "TrkSysSiteAliasSiteAliasEnable_A9148")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConTrkSysIfAmssIsSmartZone(INode self)
        {
            IRecord curRec = (self.GetSibling(TerminalConstants.TrkSysFixedNetworkEquipment_42165) as IRefField).SelRecord;
            if (curRec == null)
            {
                return true;
            }

            return (curRec.GetField(
                TerminalConstants.TrkSysGeneralCoverageType_A7782) as IListField).Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key ||
                    (curRec.GetField(TerminalConstants.TrkSysGeneralCoverageType_A7782) as IListField).Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key;
        }

        /// <summary>
        /// Cons the site alias invalid when enabled and inapplicable.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result</returns>
        [HostNode("Valid", "TrkSysSiteAliasSiteAliasEnable_A9148")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConSiteAliasInvalidWhenEnabledAndInapplicable(INode self)
        {
            IBoolField siteAliasEnableField = self as IBoolField;
            IRecord curRec = (self.GetSibling(TerminalConstants.TrkSysFixedNetworkEquipment_42165) as IRefField).SelRecord;
            if (curRec == null)
            {
                return true;
            }

            IListField coverageTypeField = (curRec.GetField(TerminalConstants.TrkSysGeneralCoverageType_A7782) as IListField);
            if (!siteAliasEnableField.Value || coverageTypeField.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key
                || coverageTypeField.Value == CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key)
            {
                return true;
            }

            self.SendInvalidError(CPSErrorCodes.SITE_ALIAS_VALIDATION_FAIL);
            return false;
        }
        #endregion TrkSysGeneralNonAdjacentSiteSearch_A8568,TrkSysSiteAliasSiteAliasEnale_A9148

        #region TRKS_PPSPT

        /// <summary>
        /// Cons the privacy plus support editable.
        /// Private constraint
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>The result</returns>
        [HostNode("Editable", "TRKS_PPSPT")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        public static bool PrivacyPlusSupport_Editable(INode self)
        {
            IRecord curRec = (self.GetSibling(TerminalConstants.TrkSysFixedNetworkEquipment_42165) as IRefField).SelRecord;
            if (curRec == null)
            {
                return true;
            }

            return (curRec.GetField(TerminalConstants.TrkSysGeneralCoverageType_A7782) as IListField).Value != CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key;
        }

        #endregion TRKS_PPSPT
    }
}
