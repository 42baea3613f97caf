/*
 * Contract for turning one BL record into sync data; Base_RecordSyncHandler provides a virtual
 * implementation.
 */
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RadioDataHandler.Interface
{
    public interface IRecordSyncHandler
    {
        SyncData_Record GenerateSyncDataFromBLRecord(IRecord TopRecord, DataUsageEnum DataUsageOption, ICE_Creater _CE_Creater, ISyncMapHandler _SyncMapHandler);
    }
}
