/*
 * Builds PCR device certificate models from a record's nested field lists and stores them in the
 * data source. Each top-level field item's value is expected to be a list of field items, and each
 * of those holds a list of field items that describes one certificate. The innermost items are
 * copied onto a new PCRDeviceCertificate by field ID. All certificates collected from the record
 * go into a fresh dictionary keyed by the record UUID, which replaces whatever was stored under
 * the PCRDeviceCertificate key.
 */
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class PCRDeviceCertificatesMergeHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            // A new dictionary is made on every call, so merging a second record replaces the
            // entry stored for the first instead of adding to it.
            Dictionary<Guid, List<PCRDeviceCertificate>> syncData = new Dictionary<Guid, List<PCRDeviceCertificate>>();
            List<PCRDeviceCertificate> lst = new List<PCRDeviceCertificate>();
            if (record.FieldItems != null)
            {
                IAccessor Accessor = AccessorFactory.BuildAccessor<PCRDeviceCertificate>();
                foreach (SyncData_FieldItem item in record.FieldItems)
                {
                    List<SyncData_FieldItem> recordVals = item.FieldValue as List<SyncData_FieldItem>;
                    if (recordVals != null)
                    {      
                        foreach (var recordVal in recordVals)
                        {                          
                            PCRDeviceCertificate PCRDeviceCertificate = new PCRDeviceCertificate();
                            List<SyncData_FieldItem> certVals = recordVal.FieldValue as List<SyncData_FieldItem>;
                            if (certVals != null)
                            {
                                foreach (var certVal in certVals)
                                {                                  
                                    Accessor.SetValue(PCRDeviceCertificate, certVal.FieldID, certVal.FieldValue);
                                }
                            }
                            // The certificate is added even when its value is not a field list, in
                            // which case it keeps its default property values.
                            lst.Add(PCRDeviceCertificate);
                        }
                        
                    }
                }
            }

            // This runs even when FieldItems is null, so such a record maps to an empty
            // certificate list.
            syncData.Add(record.RecordUuid, lst);
            if (dataSource.ContainsKey(SyncDataTypes.PCRDeviceCertificate))
            {
                dataSource[SyncDataTypes.PCRDeviceCertificate] = syncData;
            }
            else
            {
                dataSource.Add(SyncDataTypes.PCRDeviceCertificate, syncData);
            }
        }
    }
}
