/*
 * Remaps GUID references inside a copied PCR radio system record using the old-to-new map. Replace
 * checks each field item by ID. The five single-GUID fields are parsed and replaced when their
 * GUID is in the map. In the PCRDMR3Sites list, each site's DMR3SiteUUID and ChannelPlanUUID are
 * remapped in place. Fields with other IDs, and values that do not parse or have no mapping, are
 * left unchanged.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class PCRReplaceHandler : IReplaceHandler
    {

        #region IReplaceHandler 成员
        public void Replace(List<SyncData_FieldItem> SyncRecordData, IDictionary<Guid, Guid> GuidMaps, Dictionary<string, object> extData)
        {
            if (SyncRecordData != null)
            {
                foreach (var dataItem in SyncRecordData)
                {
                    // The same out variables are reused for every lookup; targetGuid is read only
                    // after TryParse and TryGetValue have both succeeded.
                    Guid srcGuid, targetGuid;
                    string itemKey = dataItem.FieldID;
                    switch (itemKey)
                    {
                        case "DMR3SystemUUID":
                        case "ConvPersUUID":
                        case "RefTrueRecordUUID_DMR3System":
                        case "RefTrueRecordUUID_DMR3Site":
                        case "RefTrueRecordUUID_DMR3Channel":
                            if (dataItem.FieldValue != null && Guid.TryParse((string)dataItem.FieldValue, out srcGuid) && GuidMaps.TryGetValue(srcGuid, out targetGuid))
                            {
                                dataItem.FieldValue = targetGuid.ToString();
                            }
                            break;
                        case "PCRDMR3Sites":
                            if (dataItem.FieldValue != null)
                            {
                                // If the value is not a List<PCRDMR3Site>, the as-cast yields null
                                // and the field is skipped untouched.
                                var sites = dataItem.FieldValue as List<CommonCPS.Server.EntityModel.PCRDMR3Site>;
                                if (sites != null)
                                {
                                    foreach (var site in sites)
                                    {
                                        // The site UUID and channel plan UUID are mapped
                                        // independently, so one can change while the other stays
                                        // the same.
                                        if (Guid.TryParse(site.DMR3SiteUUID, out srcGuid) && GuidMaps.TryGetValue(srcGuid, out targetGuid))
                                        {
                                            site.DMR3SiteUUID = targetGuid.ToString();
                                        }
                                        if (Guid.TryParse(site.ChannelPlanUUID, out srcGuid) && GuidMaps.TryGetValue(srcGuid, out targetGuid))
                                        {
                                            site.ChannelPlanUUID = targetGuid.ToString();
                                        }
                                    }
                                    // This stores back the same list object that was just edited
                                    // in place.
                                    dataItem.FieldValue = sites;
                                }
                            }
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
