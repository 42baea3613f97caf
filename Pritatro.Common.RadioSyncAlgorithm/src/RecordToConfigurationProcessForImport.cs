/*
 * Prepares an imported Configuration for sync. It first sets the configuration's uuid from its
 * first Record, then builds a SyncDataSourceOfConfiguration from the extension's sync records
 * through HandlerForImport and attaches it there. The version stamps are copied unchanged from the
 * extension.
 */
using Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;

namespace Pritatro.Common.RadioSyncAlgorithm
{
    public static class RecordToConfigurationProcessForImport
    {
        public static void FillSyncDatasourceOfConfiguration(Configuration configuration)
        {
            // A null configuration is ignored without an error.
            if (configuration != null)
            {
                // Runs before the sync records are read, so a configuration without a valid first
                // record throws before any merge work starts.
                fillConfigurationUuid(configuration);
                var configExt = configuration.ConfigurationExt;
                var syncRecords = configExt.SyncRecords;
                // Without sync records, the extension keeps whatever OSyncDataSource it already
                // had.
                if (syncRecords != null)
                {
                    var merger = new HandlerForImport(syncRecords, configuration.ProductFamily);
                    var syncTarget = new SyncDataSourceOfConfiguration()
                    {
                        BLLSyncData = merger.GetConfigurationSyncDataFromRecords(),
                        OptionList = merger.GetConfigurationOptionFromRecords(),
                        HOptionVersionStamp = configExt.HOptionVersionStamp,
                        SyncDataVersionStamp = configExt.SyncDataVersionStamp
                    };

                    configExt.OSyncDataSource = syncTarget;
                }
            }
        }
        /// <summary>
        /// Sets the configuration uuid from the uuid of its first record.
        /// </summary>
        /// <param name="configuration"></param>
        private static void fillConfigurationUuid(Configuration configuration)
        {
            // Serves only as a holder for the parsed uuid; the uuid itself is copied onto the
            // configuration through its IEntity interface.
            var extention = new ConfigurationExtention() { VersionStamp = 0 };
            if (configuration.DBNode != null)
            {
                // Keeps child order, so the first Record in ChildNodesList supplies the uuid; a
                // null DBNode skips this whole step without an error.
                var records = configuration.DBNode.ChildNodesList.Where(s => s is Record).Cast<Record>().ToList();
                if (records != null && records.Count > 0)
                {
                    var guid = Guid.Empty;
                    if (Guid.TryParse(records[0].UUID, out guid))
                    {
                        extention.ConfigurationUuid = guid;
                        ((IEntity)configuration).Uuid = extention.ConfigurationUuid;
                    }
                    else
                    {
                        throw new Exception("Record guid is invalid");
                    }
                }
                else
                {
                    throw new Exception("Configuration must contain a record!");
                }
            }
        }

    }
}
