/*
 * Base for handlers that fold one sync record into a shared dictionary of merged data keyed by
 * data type. The three-argument Merger sends records with no parent uuid to the abstract
 * per-record merge and all others to MergerWithParent.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal abstract class IMergeHandler
    {
        internal abstract void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record);

        internal void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record, Guid? parentUuid)
        {
            if (!parentUuid.HasValue)
            {
                this.Merger(dataSource, record);
            }
            else
            {
                MergerWithParent(dataSource, record, parentUuid.Value);
            }
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it, so records that carry a parent uuid are
        /// dropped.
        /// </summary>
        internal virtual void MergerWithParent(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record, Guid parentUuid)
        {
        }
    }
}
