/*
 * Rewrites a copied sync record so that its own UUID and the UUIDs it refers to point at the
 * copies. ReplaceIterative acts only when the record's UUID is a key in the map. It replaces that
 * UUID, maps both child-UUID lists, and then hands each BLL sync data field list to the replace
 * handler registered for its type. Types with no registered handler keep their field values.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    public static class SyncCopyUtils
    {
        /// <summary>
        /// Replaces the record uuid and the referenced uuids of a copied sync record.
        /// </summary>
        /// <param name="syncRecord">The sync record.</param>
        /// <param name="UuidMapDic">The uuid map dic.</param>
        public static void ReplaceIterative(SyncDataSourceOfRecord syncRecord, IDictionary<Guid, Guid> UuidMapDic, Dictionary<string, object> extData)
        {
            // A record whose UUID is not mapped is left entirely untouched, including its child
            // lists and fields.
            if (UuidMapDic.ContainsKey(syncRecord.Uuid))
            {
                syncRecord.Uuid = UuidMapDic[syncRecord.Uuid];
                if (syncRecord.HoptionReferChildUuids != null && syncRecord.HoptionReferChildUuids.Count > 0)
                {
                    // Unmapped children are kept as they are. The HashSet drops duplicates, so two
                    // old UUIDs that map to one new UUID give a single entry, and the rebuilt list
                    // follows the set's enumeration order.
                    HashSet<Guid> newHshset = new HashSet<Guid>();
                    foreach (var item in syncRecord.HoptionReferChildUuids)
                    {
                        if (UuidMapDic.ContainsKey(item))
                        {
                            newHshset.Add(UuidMapDic[item]);
                        }
                        else
                        {
                            newHshset.Add(item);
                        }
                    }
                    syncRecord.HoptionReferChildUuids = newHshset.ToList<Guid>();
                } 
                if (syncRecord.SyncDataReferChildUuids != null && syncRecord.SyncDataReferChildUuids.Count > 0)
                {
                    HashSet<Guid> newHshset = new HashSet<Guid>();
                    foreach (var item in syncRecord.SyncDataReferChildUuids)
                    {
                        if (UuidMapDic.ContainsKey(item))
                        {
                            newHshset.Add(UuidMapDic[item]);
                        }
                        else
                        {
                            newHshset.Add(item);
                        }
                    }
                    syncRecord.SyncDataReferChildUuids = newHshset.ToList<Guid>();
                }

                // Each handler edits the field list in place, so no reassignment of BLLSyncData is
                // needed.
                foreach (var item in syncRecord.BLLSyncData)
                {
                    IReplaceHandler Handler = null;
                    if (ReplaceHandlers.TryGetValue(item.Key,out Handler))
                    {
                        Handler.Replace(item.Value, UuidMapDic, extData);
                    }
                }
            }
        }

        /// <summary>
        /// One shared handler instance is used per type, and ASTRO and reference radio systems get
        /// the same three-field rewrite.
        /// </summary>
        private static Dictionary<SyncDataTypes, IReplaceHandler> ReplaceHandlers = new Dictionary<SyncDataTypes, IReplaceHandler>()
        {
             {SyncDataTypes.ASTRORadioSystem, new ASTRO_RS_DP_Handler()},
             {SyncDataTypes.ReferenceRadioSystem, new ASTRO_RS_DP_Handler()},
             {SyncDataTypes.PCRRadioSystem, new PCRReplaceHandler()},
             {SyncDataTypes.PCRSiteSelectionList, new PCRSiteSelectionReplaceHandler()},
        };
    }

    /// <summary>
    /// Contract for remapping a record's field items in place through an old-to-new GUID map;
    /// ReplaceIterative passes extData through unchanged.
    /// </summary>
    internal interface IReplaceHandler
    {
        void Replace(List<SyncData_FieldItem> SyncRecordData, IDictionary<Guid, Guid> GuidMaps, Dictionary<string, object> extData);
    }
}
