using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.Common.CustomException;

namespace Common.RadioFeatures.Constraints.CommonTypeIITrunkingPersonality
{
  using Consts = Common.RadioFeatures.Consts;
  #region CommonTypeIITrkPreferredSite Constraints
  [ConstraintSettingClassAttribute("CommonTypeIITrkPreferredSite", ConstraintLevel.EXTERNAL)]
  public static class CommonTypeIITrkPreferredSite_External
  {
    /// <summary>
    /// To validate the visibility of the field TrkPerPreferredSitesPreferredStatus_A8734 and TrkPerPreferredSitesSiteID_A9151.
    /// These fields are enabled if no coverage type is found or the system coverage type is Smart Zone or Smart Zone(OmniLink)
    /// </summary>
    /// <param name="self"></param>
    /// <returns></returns>
    [HostNode(Attri.APPLICABLE, "TrkPerPreferredSitesPreferredStatus_A8734"),
    HostNode(Attri.APPLICABLE, "TrkPerPreferredSitesSiteID_A9151"),
    ReferSet("CommonTypeIITrunkingSystem"),
    ReferSet("CommonTypeIIFixedNetworkEquipment")]
    public static bool ConTrkSysAmssIsSmartZoneEnabled(INode self)
    {
      var node = GetFNECoverageTypeField(self);
      return null == node || node.Value == Consts.CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONE_1.Key || node.Value == Consts.CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key;
    }

    /// <summary>
    /// To validate the visibility of the TrkPerPreferredSitesSystemID field for SMARTZONE_OMNI_LINK option.
    /// </summary>
    /// <param name="self"></param>
    /// <returns></returns>
    [HostNode(Attri.APPLICABLE, "TrkPerPreferredSitesSystemID_A19466"),
    ReferSet("CommonTypeIITrunkingSystem"),
    ReferSet("CommonTypeIIFixedNetworkEquipment")]
    public static bool ConSystemIDBasedOnSystemTypeAndCovType(INode self)
    {
      var node = GetFNECoverageTypeField(self);
      return null != node && Consts.CommonTrkSysGeneralCoverageType_A7782_Lov.ID_SMARTZONEOMNILINK.Key == node.Value;
    }

    private static IListField GetFNECoverageTypeField(INode node)
    {
      var GSRecord = (node.GetIntraTopSetRecord("CommonTypeIITrunkingPersonality").GetField("TrkPerGeneralSystem_A9237") as IRefField).SelRecord;
      if (null != GSRecord)
      {
        var FNERecord = (GSRecord.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
        if (null != FNERecord)
        {
          return FNERecord.GetField("TrkSysGeneralCoverageType_A7782") as IListField;
        }
      }
      return null;
    }
  }
  #endregion

  #region CommonTypeIITrkPreferredSite Constraints
  [ConstraintSettingClassAttribute("CommonTypeIITrkPreferredSite", ConstraintLevel.INTERNAL)]
  public static class CommonTypeIITrkPreferredSite_Internal
  {
    /// <summary>
    /// To validate the range for the preferred site SiteID field.
    /// </summary>
    /// <param name="self">TrkPerPreferredSitesSiteID_A9151</param>
    /// <returns></returns>
    [HostNode(Attri.VALID, "TrkPerPreferredSitesSiteID_A9151")]
    public static bool conValidateSiteIDRangeBasedOnProtocolType(INode self)
    {
      IIntegerField siteid = self as IIntegerField;

      if (siteid.Value >= 1 &&
          siteid.Value <= 64)
      {
        return true;
      }
      self.SendInvalidError(CPSErrorCodes.INVALID_SITEID_VALUE_FOR_AMSS_SYSTEM_WITH_SMALLER_RANGE);
      return false;
    }

    /// <summary>
    /// To validate the range for the preferred site System ID field.
    /// </summary>
    /// <param name="self">TrkPerPreferredSitesSystemID_A19466</param>
    /// <returns></returns>
    [HostNode(Attri.VALID, "TrkPerPreferredSitesSystemID_A19466")]
    public static bool conValidateRangeForPrefSiteSystemIDBasedOnSystemType(INode self)
    {
      IIntegerField systemID = self as IIntegerField;
      if (systemID.Value >= 0 &&
          systemID.Value <= 65534)
      {
        return true;
      }
      self.SendInvalidError(CPSErrorCodes.INVALID_SYSTEM_ID_IN_PREF_SITE);
      return false;
    }
  }
  #endregion
}
