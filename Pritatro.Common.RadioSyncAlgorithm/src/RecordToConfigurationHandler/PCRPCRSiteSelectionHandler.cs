/*
 * Merges one record's fields into a PCRSiteSelectionList model kept in the data source under the
 * record's target entity type. Merger first gets or creates the per-type dictionary keyed by
 * record UUID, then gets or creates the model for this record, and finally sets each field item
 * onto the model by field ID. Records with the same UUID therefore accumulate into one model, and
 * later values overwrite earlier ones.
 */
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class PCRPCRSiteSelectionHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            object val = null;
            Dictionary<Guid, PCRSiteSelectionList> syncData = null;
            PCRSiteSelectionList model = null;
            if (dataSource.TryGetValue(record.TargetEntityType, out val) && val != null)
            {
                syncData = val as Dictionary<Guid, PCRSiteSelectionList>;
            }
            else
            {
                syncData = new Dictionary<Guid, PCRSiteSelectionList>();
                // The new dictionary is stored right away so that later records of the same type
                // find and reuse it.
                dataSource[record.TargetEntityType] = syncData;
            }
            if (!syncData.TryGetValue(record.RecordUuid, out model))
            {
                model = new PCRSiteSelectionList();
                syncData.Add(record.RecordUuid, model);
            }
            if (record.FieldItems != null)
            {
                IAccessor Accessor = AccessorFactory.BuildAccessor<PCRSiteSelectionList>();
                foreach (SyncData_FieldItem item in record.FieldItems)
                {
                    Accessor.SetValue(model, item.FieldID, item.FieldValue);
                }
            }
        }
    }
}
