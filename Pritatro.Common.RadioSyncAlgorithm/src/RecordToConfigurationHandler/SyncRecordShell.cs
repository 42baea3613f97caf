/*
 * Wraps one type's field list from a sync record together with the record's UUID and the target
 * type, so that merge handlers can work on one type at a time. CovertFromSyncDataSource creates
 * one shell per BLLSyncData entry. Each shell refers to the record's own field list rather than a
 * copy, and an empty list is returned when there is no BLL data.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class SyncRecordShell
    {
        internal Guid RecordUuid { get; set; }

        internal SyncDataTypes TargetEntityType { get; set; }

        internal List<SyncData_FieldItem> FieldItems { get; set; }

        /// <summary>
        /// Matches field IDs ignoring case and returns the first match. Returns null when nothing
        /// matches or FieldItems is null.
        /// </summary>
        internal SyncData_FieldItem GetFiledItemByID(string fieldID)
        {
            SyncData_FieldItem ret = null;
            if (FieldItems != null)
            {
                foreach (var item in FieldItems)
                {
                    if (string.Equals(item.FieldID, fieldID, StringComparison.OrdinalIgnoreCase))
                    {
                        ret = item;
                        break;
                    }
                }
            }
            return ret;
        }

        internal static List<SyncRecordShell> CovertFromSyncDataSource(SyncDataSourceOfRecord record)
        {
            List<SyncRecordShell> ret = new List<SyncRecordShell>();
            if (record.BLLSyncData != null)
            {
                foreach (var item in record.BLLSyncData)
                {
                    var item1 = new SyncRecordShell()
                    {
                        RecordUuid = record.Uuid,
                        FieldItems = item.Value,
                        TargetEntityType = item.Key
                    };
                    ret.Add(item1);
                }
            }
            return ret;
        }
    }
}
