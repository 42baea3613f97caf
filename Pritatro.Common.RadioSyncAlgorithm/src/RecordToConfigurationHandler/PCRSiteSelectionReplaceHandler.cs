/*
 * Remaps GUIDs inside a copied site selection list record. Only the PCRSiteSelections field is
 * handled. For each selection, the DMR3SystemUUID is replaced when it parses and is in the map,
 * and each nested selection item's DMR3SiteUUID is treated the same way. Other fields and unmapped
 * values are left as they are.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class PCRSiteSelectionReplaceHandler : IReplaceHandler
    {
        #region IReplaceHandler 成员
        public void Replace(List<SyncData_FieldItem> SyncRecordData, IDictionary<Guid, Guid> GuidMaps, Dictionary<string, object> extData)
        {
            if (SyncRecordData != null)
            {
                foreach (var dataItem in SyncRecordData)
                {
                    Guid srcGuid, targetGuid;
                    string itemKey = dataItem.FieldID;
                    switch (itemKey)
                    {
                        case "PCRSiteSelections":
                            if (dataItem.FieldValue != null)
                            {
                                // A value of any other type makes the as-cast yield null, so the
                                // loop is skipped.
                                var sites = dataItem.FieldValue as List<PCRSiteSelection>;
                                if (sites != null)
                                {
                                    foreach (var site in sites)
                                    {
                                        if (Guid.TryParse(site.DMR3SystemUUID, out srcGuid) && GuidMaps.TryGetValue(srcGuid, out targetGuid))
                                        {
                                            site.DMR3SystemUUID = targetGuid.ToString();
                                        }
                                        // A selection with no items list has only its system UUID
                                        // remapped.
                                        if (site.PCRSiteSelectionItems != null)
                                        {
                                            foreach (var siteItem in site.PCRSiteSelectionItems)
                                            {
                                                if (Guid.TryParse(siteItem.DMR3SiteUUID, out srcGuid) && GuidMaps.TryGetValue(srcGuid, out targetGuid))
                                                {
                                                    siteItem.DMR3SiteUUID = targetGuid.ToString();
                                                }
                                            }
                                        }
                                    }
                                }
                                // Writes the as-cast result back into the field. When the value
                                // was a site selection list, this is the same list, edited in
                                // place.
                                dataItem.FieldValue = sites;
                            }
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
