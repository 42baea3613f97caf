/*
 * Turns a set of sync records into the sync data and option counts of one configuration. The
 * abstract base holds the records keyed by UUID along with the product family, and subclasses
 * supply GetRecordDataById to resolve child UUIDs. GetConfigurationSyncDataFromRecords starts from
 * a per-type template, merges every non-skipped record, and then merges each record's sync-data
 * children recursively, passing the parent's UUID. GetConfigurationOptionFromRecords counts option
 * IDs that match the product family across records and their option children.
 * GetAllSyncRecordsOfConfiguraiton gathers records together with all reachable children.
 * HandlerForImport resolves children only from the same dictionary.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    public abstract class RecordToConfigurationHandler
    {
        /// <summary>
        /// Top-level records keyed by UUID; every public walk starts from these values.
        /// </summary>
        protected Dictionary<Guid, SyncDataSourceOfRecord> recordData;
        /// <summary>
        /// Product family flags of the configuration. Options are counted only where their family
        /// shares a bit with this value.
        /// </summary>
        protected Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily ConfigurationProductFamily;
        /// <summary>
        /// Returns null for an unknown UUID, and callers skip such children.
        /// </summary>
        protected abstract SyncDataSourceOfRecord GetRecordDataById(Guid recordUuid);

        public RecordToConfigurationHandler(Dictionary<Guid, SyncDataSourceOfRecord> recordData, ProductFamily ConfigurationProductFamily)
        {
            this.recordData = recordData;
            this.ConfigurationProductFamily = ConfigurationProductFamily;
        }

        /// <summary>
        /// Get the Record data template for each of the Configuraiton
        /// </summary>
        private Dictionary<SyncDataTypes, Object> GetSyncDataTemplate()
        {
            // Mandatory types get a dictionary mapping every listed field name to null, while
            // optional types get a null entry, so every described type has a key either way.
            Dictionary<SyncDataTypes, Object> template = new Dictionary<SyncDataTypes, Object>();
            // The product family is converted to a PAC type to select the matching type
            // descriptions.
            PACType pac = global::CommonUtility.ProductFamilyConverter.Instance.ToPacType(ConfigurationProductFamily);
            SyncTypesDescription desList = SyncTypesDescriptionHelper.Instance.GetSyncTypesDescription(pac);
            foreach (KeyValuePair<SyncDataTypes, bool> kp in desList.Types_IfMandatory)
            {
                if (kp.Value == true)
                {
                    // The indexer throws KeyNotFoundException if a mandatory type has no field
                    // list.
                    List<string> fields = desList.TypesFieldsItems[kp.Key];
                    Dictionary<string, Object> dic = new Dictionary<string, Object>();
                    foreach (var field in fields)
                    {
                        dic[field] = null;

                    }
                    template[kp.Key] = dic;
                }
                else
                {
                    template[kp.Key] = null;
                }
            }
            return template;
        }

        /// <summary>
        /// A record flagged IsSkipForBLLSyncData is left out, and so is any descent through its
        /// children. A record that is both a top-level entry and a child is merged twice: once
        /// without a parent UUID and once with one.
        /// </summary>
        public virtual Dictionary<SyncDataTypes, Object> GetConfigurationSyncDataFromRecords()
        {
            Dictionary<SyncDataTypes, Object> dataBasic = this.GetSyncDataTemplate();
            foreach (var recordItem in this.recordData.Values)
            {
                if (recordItem.IsSkipForBLLSyncData == false)
                {
                    this.MergeRecordForBLLData(dataBasic, recordItem);
                }
            }
            return dataBasic;
        }

        /// <summary>
        /// parentUuid is null for top-level records and holds the direct parent's UUID for
        /// children. It is passed along with each shell to RecordToConfigurationMergeUtil.Merger.
        /// </summary>
        private void MergeRecordForBLLData(Dictionary<SyncDataTypes, Object> dataSource, SyncDataSourceOfRecord record, Guid? parentUuid = default(Guid?))
        {
            // One shell is built per BLL sync data type in the record, and each carries the
            // record's UUID.
            var Handlers = SyncRecordShell.CovertFromSyncDataSource(record);
            foreach (var handler in Handlers)
            {
                RecordToConfigurationMergeUtil.Merger(dataSource, handler, parentUuid);
            }
            if (record.SyncDataReferChildUuids != null && record.SyncDataReferChildUuids.Count > 0)
            {
                foreach (var childUuid in record.SyncDataReferChildUuids)
                {
                    // There is no visited set, so this recursion ends only if the child links form
                    // no cycle.
                    SyncDataSourceOfRecord childRecord = this.GetRecordDataById(childUuid);
                    if (childRecord != null)
                    {
                        this.MergeRecordForBLLData(dataSource, childRecord, record.Uuid);
                    }
                }
            }
        }

        /// <summary>
        /// The result maps each option's integer ID to how many times it was seen across included
        /// records and their option children.
        /// </summary>
        public virtual Dictionary<int, int> GetConfigurationOptionFromRecords()
        {
            Dictionary<int, int> optionList = new Dictionary<int, int>();
            foreach (var recordItem in recordData.Values)
            {
                if (recordItem.IsSkipForHOption == false)
                {
                    this.MergeRecordForHOption(optionList, recordItem);
                }
            }
            return optionList;
        }

        private void MergeRecordForHOption(Dictionary<int, int> optionList, SyncDataSourceOfRecord record)
        {
            if (record.HOptionData != null)
            {
                foreach (var OptionItem in record.HOptionData.OptionsList)
                {
                    // This is a bitwise overlap test: an option flagged for several families
                    // counts if any of them is in the configuration's family.
                    if ((OptionItem.OptionProductFamily & ConfigurationProductFamily) != ProductFamily.None)
                    {
                        int value = 0;
                        // For example, an option seen for the first time reads 0, is added with 0,
                        // and is then set to 1. The next time it reads 1 and becomes 2.
                        if (!optionList.TryGetValue(OptionItem.OptionID.OptionInt, out value))
                        {
                            optionList.Add(OptionItem.OptionID.OptionInt, 0);
                        }
                        optionList[OptionItem.OptionID.OptionInt] = value + 1;
                    }
                }

                // Children are visited only when the record itself has option data, and their
                // IsSkipForHOption flag is not checked.
                if (record.HoptionReferChildUuids != null && record.HoptionReferChildUuids.Count > 0)
                {
                    foreach (var childUuid in record.HoptionReferChildUuids)
                    {
                        SyncDataSourceOfRecord childRecord = this.GetRecordDataById(childUuid);
                        if (childRecord != null)
                        {
                            this.MergeRecordForHOption(optionList, childRecord);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Get all sync records of the configuration, including their child records
        /// </summary>
        public Dictionary<Guid, SyncDataSourceOfRecord> GetAllSyncRecordsOfConfiguraiton()
        {
            // Unlike the merge walks, this one ignores skip flags and follows both child reference
            // lists.
            Dictionary<Guid, SyncDataSourceOfRecord> ret = new Dictionary<Guid, SyncDataSourceOfRecord>();
            if (this.recordData != null)
            {
                foreach (var record in this.recordData)
                {
                    ret[record.Key] = record.Value;
                    this.GetChildSyncRecords(ret, record.Value);
                }
            }
            return ret;
        }

        private void GetChildSyncRecords(Dictionary<Guid, SyncDataSourceOfRecord> source, SyncDataSourceOfRecord record)
        {
            if (record.SyncDataReferChildUuids != null && record.SyncDataReferChildUuids.Count > 0)
            {
                foreach (var syncReferUuid in record.SyncDataReferChildUuids)
                {
                    // UUIDs already collected are not visited again, which stops repeats and
                    // cycles.
                    if (!source.ContainsKey(syncReferUuid))
                    {
                        SyncDataSourceOfRecord childRecord = GetRecordDataById(syncReferUuid);
                        if (childRecord != null)
                        {
                            source[syncReferUuid] = childRecord;
                            this.GetChildSyncRecords(source, childRecord);
                        }
                    }
                }
            }

            if (record.HoptionReferChildUuids != null && record.HoptionReferChildUuids.Count > 0)
            {
                foreach (var optionReferUuid in record.HoptionReferChildUuids)
                {
                    if (!source.ContainsKey(optionReferUuid))
                    {
                        SyncDataSourceOfRecord childRecord = GetRecordDataById(optionReferUuid);
                        if (childRecord != null)
                        {
                            source[optionReferUuid] = childRecord;
                            this.GetChildSyncRecords(source, childRecord);
                        }
                    }
                }
            }
        }
    }

    public class HandlerForImport : RecordToConfigurationHandler
    {
        public HandlerForImport(Dictionary<Guid, SyncDataSourceOfRecord> recordData, ProductFamily ConfigurationProductFamily) : base(recordData, ConfigurationProductFamily) { }

        /// <summary>
        /// Lookup happens only within the given records, so children outside that dictionary
        /// resolve to null and are ignored.
        /// </summary>
        protected override SyncDataSourceOfRecord GetRecordDataById(Guid recordUuid)
        {
            if (this.recordData.ContainsKey(recordUuid))
            {
                return this.recordData[recordUuid];
            }
            return null;
        }
    }
}
