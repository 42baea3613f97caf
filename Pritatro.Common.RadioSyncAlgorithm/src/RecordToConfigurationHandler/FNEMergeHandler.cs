/*
 * Merges a child record's fields into the parent radio system model already held in the data
 * source. MergerWithParent finds the ASTRORadioSystem dictionary and the model keyed by the parent
 * UUID. It stamps RefTrueRecordUUID_FNE with that UUID, then copies every field item onto the
 * model by field ID. If either lookup fails, nothing changes. Merger throws NotSupportedException,
 * so this handler works only with a parent UUID.
 */
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Common.CommonUtility;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class FNEMergeHandler : IMergeHandler
    {
        internal override void MergerWithParent(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record, Guid parentUuid)
        {
            object val = null;
            if (dataSource.TryGetValue(SyncDataTypes.ASTRORadioSystem, out val) && val != null)
            {
                Dictionary<Guid, APXRadioSystem> syncData = val as Dictionary<Guid, APXRadioSystem>;
                APXRadioSystem model = null;
                IAccessor Accessor = AccessorFactory.BuildAccessor<APXRadioSystem>();
                if (syncData.TryGetValue(parentUuid, out model))
                {
                    model.RefTrueRecordUUID_FNE = parentUuid.ToString();
                    foreach (SyncData_FieldItem item in record.FieldItems)
                    {
                        // The accessor assigns each value to the model property named by the field
                        // ID, so a later item with the same ID overwrites an earlier one.
                        Accessor.SetValue(model, item.FieldID, item.FieldValue);
                    }
                }
            }
        }

        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            throw new NotSupportedException();
        }
    }
}
