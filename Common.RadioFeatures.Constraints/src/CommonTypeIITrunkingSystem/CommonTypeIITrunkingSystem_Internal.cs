using System;

using Pritatro.CommonCPS.Server.EntityModel;

using BL.Core.Interface;

using Pritatro.Common.CustomException;

namespace Common.RadioFeatures.Constraints.CommonTypeIITrunkingSystem
{
  using Consts = Common.RadioFeatures.Consts;
  using ASTROConsts = ASTRO.RadioFeatures.Consts;

  [ConstraintSettingClass("CommonTypeIITrunkingSystem", ConstraintLevel.INTERNAL)]
  public static class CommonTypeIITrunkingSystem_Internal
  {
    [HostNode(Attri.APPLICABLE, "TrkSysFeaturesICUAAutoResetTimesec_A7515")]
    public static bool ConTrkInCallRstTypeIsNotManual(INode self)
    {
      return (self.GetSibling("TrkSysFeaturesICUAReset_A8249") as IListField).Value != Consts.CommonTrkSysFeaturesICUAReset_A8249_Lov.ID_MANUAL.Key;
    }
    /// <summary>
    /// This constraint checks whether the trunking remote monitor trace is enabled or not.
    /// If the TrkSys trace is enabled, the TrkSysFeaturesTxBaseTimeSec field will be change
    /// applicable property to 'true'.
    /// </summary>
    /// <param name="self">refer to anchor node's setting. NodeKey {name = CommonTypeIITrunkingSystem, key = 0}</param>
    /// <returns>Return the value of 'Enable' submenu, TRKS>>FEATURES>>GENERAL>>REMOTE MONITOR_1>>ENABLE</returns>
    [HostNode(Attri.APPLICABLE, "TrkSysFeaturesTxBaseTimeSec_A9512")]
    public static bool ConTrkSysTypeIIAndTrkRemoteMonTraceEn(INode self)
    {
      return (self.GetSibling("TrkSysFeaturesEnable_A7968") as IBoolField).Value;
    }
    /// <summary>
    /// This method checks if Strapping field is enabled or not based on option ID_CLEAR. The field is enabled 
    /// only if Strapping in the Failsoft field is not set to ID_CLEAR
    /// else the field is disabled.
    /// This logic is applicable from CP17.
    /// </summary>
    /// <param name="self"></param>
    /// <returns>
    /// true-> Strapping is not set to ID_CLEAR
    /// false -> Strapping is set to ID_CLEAR
    /// </returns>
    [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyFailsoftKeySelect_A8012")]
    [ProductCPVersion(Version = "17.00.00")]
    public static bool ConFailSoftSecureClearStrappingIsNotClear(INode self)
    {
      return ((self.GetSibling("TrkSysSecureMultikeyFailsoftSecureClearStrapping_43479") as IListField).Value !=
      ASTROConsts.TrkSysSecureMultikeyFailsoftSecureClearStrapping_43479_Lov.ID_CLEAR.Key);
    }

    /// <summary>
    /// This method checks if Strapping field is enabled or not based on option ID_CLEAR. The field is enabled 
    /// only if Strapping in the Private Call field is not set to ID_CLEAR
    /// else the field is disabled.
    /// This logic is applicable from CP17.
    /// </summary>
    /// <param name="self"></param>
    /// <returns>
    /// true-> Strapping is not set to ID_CLEAR
    /// false -> Strapping is set to ID_CLEAR
    /// </returns>
    [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyPrivateCallKeySelect_A8757")]
    [ProductCPVersion(Version = "17.00.00")]
    public static bool ConPrivateCallSecureClearStrappingIsNotClear(INode self)
    {
      return ((self.GetSibling("TrkSysSecureMultikeyPrivateCallSecureClearStrapping_43477") as IListField).Value !=
      ASTROConsts.TrkSysSecureMultikeyPrivateCallSecureClearStrapping_43477_Lov.ID_CLEAR.Key);
    }

    /// <summary>
    /// This method checks if Strapping field is enabled or not based on option ID_CLEAR. The field is enabled 
    /// only if Strapping in the Interconnect field is not set to ID_CLEAR
    /// else the field is disabled.
    /// This logic is applicable from CP17.
    /// </summary>
    /// <param name="self"></param>
    /// <returns>
    /// true-> Strapping is not set to ID_CLEAR
    /// false -> Strapping is set to ID_CLEAR
    /// </returns>
    [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyInterconnectKeySelect_A8298")]
    [ProductCPVersion(Version = "17.00.00")]
    public static bool ConInterconnectSecureClearStrappingIsNotClear(INode self)
    {
      return ((self.GetSibling("TrkSysSecureMultikeyInterconnectSecureClearStrapping_43478") as IListField).Value !=
      ASTROConsts.TrkSysSecureMultikeyInterconnectSecureClearStrapping_43478_Lov.ID_CLEAR.Key);
    }

    /// <summary>
    /// <para>This constrain checks whether the Dynamic Regrouping is enabled or 
    /// not and depending on that it sets the zone, channel, AG key and talkgroup key fields applicable.</para>
    /// </summary>
    /// <param name="self">refer to anchor node's setting. NodeKey {name = CommonTypeIITrunkingSystem, key = 0}</param>
    /// <returns>
    /// <para>Return the value of the dynamic regrouping is enabled or not, 
    /// which identify by TRKS>>Features>>DynamicRegrouping>>Enable submenu</para>
    /// </returns>
    [HostNode(Attri.APPLICABLE, "TrkSysFeaturesZone_A9717")]
    [HostNode(Attri.APPLICABLE, "TrkSysFeaturesChannel_A7647")]
    [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyDynamicAGKeySelect_A7914")]
    [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyDynamicTalkgroupKeySelect_A7918")]
    public static bool ConTrkSysDynRegrIsEnabled(INode self)
    {
      return (self.GetSibling("TrkSysFeaturesDynamicRegroupingEnable_A7969") as IBoolField).Value;
    }
    /// <summary>
    /// This method checks if Strapping field is enabled or not based on option ID_CLEAR. The field is enabled 
    /// only if Strapping field is not set to ID_CLEAR
    /// else the field is disabled.
    /// This logic is applicable from CP17.
    /// </summary>
    /// <param name="self"></param>
    /// <returns>
    /// true-> Strapping is not set to ID_CLEAR
    /// false -> Strapping is set to ID_CLEAR
    /// </returns>
    [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyDynamicTalkgroupKeySelect_A7918")]
    [HostNode(Attri.APPLICABLE, "TrkSysSecureMultikeyDynamicAGKeySelect_A7914")]
    [ProductCPVersion(Version = "17.00.00")]
    public static bool ConDynamicSecureClearStrappingIsNotClear(INode self)
    {
      return ((self.GetSibling("TrkSysSecureMultikeyDynamicSecureClearStrapping_43489") as IListField).Value !=
      ASTROConsts.TrkSysSecureMultikeyDynamicSecureClearStrapping_43489_Lov.ID_CLEAR.Key);
    }

    /// <summary>
    /// This method checks whether the Valid_PrependValue constraint can be applied to Trunking.System.Zone field.
    /// </summary>
    /// <param name="self">the Trunking.System.Zone field</param>
    /// <returns>
    /// false if Dynamic Regrouping field is ON and the value is None, otherwise true
    /// </returns>
    [HostNode(Attri.VALID_PREPEND_VALUE, "TrkSysFeaturesZone_A9717")]
    public static bool ConTrkSysDynRegroupZoneIsValid(INode self, string value)
    {
      if (((self.GetSibling("TrkSysFeaturesDynamicRegroupingEnable_A7969") as IBoolField).Value &&
        value == ASTROConsts.TrkSysFeaturesZone_A9717_Lov.ID_NONE_1.Key))
      {
        self.SendInvalidError(CPSErrorCodes.INSTANCED_DYNAMIC_REGROUP_ENABLE_CHECK_TO_FAIL_ERROR);
        return false;
      }
      return true;
    }

    /// <summary>
    /// This method checks whether the Valid_PrependValue constraint can be applied to Trunking.System.Channel field.
    /// </summary>
    /// <param name="self">the Trunking.System.Channel field</param>
    /// <returns>
    /// false if Dynamic Regrouping field is ON and the value is None, otherwise true
    /// </returns>
    [HostNode(Attri.VALID_PREPEND_VALUE, "TrkSysFeaturesChannel_A7647")]
    public static bool ConTrkSysDynRegroupChannelIsValid(INode self, string value)
    {
      if (((self.GetSibling("TrkSysFeaturesDynamicRegroupingEnable_A7969") as IBoolField).Value && value ==
        ASTROConsts.TrkSysFeaturesChannel_A7647_Lov.ID_NONE_1.Key))
      {
        self.SendInvalidError(CPSErrorCodes.INSTANCED_DYNAMIC_REGROUP_ENABLE_CHECK_TO_FAIL_ERROR_1);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Constraint to check that if PPS is false then the field will be disabled and grayed out.
    /// </summary>
    /// <param name="self">TRKS_AFFTYPE field</param>
    /// <returns>false to disable and gray out the field when PPS is not set</returns>
    [HostNode(Attri.EDITABLE, "TRKS_AFFTYPE")]
    public static bool AffiliationType_Editable(INode self)
    {
      return (self.GetSibling("TRKS_PPSPT") as IBoolField).Value;
    }
    /// <summary>
    /// Constraint to check that if PPS is false then value to this field will be set to Auto
    /// </summary>
    /// <param name="self">TRKS_AFFTYPE field</param>
    [HostNode(Attri.PassiveValueSetter, "TRKS_AFFTYPE")]
    public static void AffiliationType_ValueSetter(INode self)
    {
      if (!AffiliationType_Editable(self))
      {
        (self as IListField).Value = Consts.CommonTRKS_AFFTYPE_Lov.AUTO.Key;
      }
    }
  }
}
