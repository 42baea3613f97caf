/*
 * Builds configurations whose extension holds sync records keyed by UUID, runs
 * FillSyncDatasourceOfConfiguration on them and checks the merged data source it leaves in
 * OSyncDataSource. The record under the configuration's DBNode sets the configuration UUID and
 * picks the top sync record. Records listed as that record's children are merged under it. Option
 * counts keep only options of the configuration's product family, and a configuration without a
 * record fails before any data source is set.
 */
using System;
using System.Collections.Generic;
using Pritatro.Common.RadioSyncAlgorithm;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using Xunit;

namespace Security.Tests.Operations
{
    /// <summary>
    /// Merging the sync records read from a radio into its configuration's sync data (036).
    /// </summary>
    public class RadioSyncMergeTests
    {
        /// <summary>
        /// One record holding the fields of a single sync data type.
        /// </summary>
        private static SyncDataSourceOfRecord SyncRecord(Guid uuid, SyncDataTypes type, params SyncData_FieldItem[] fields)
        {
            return new SyncDataSourceOfRecord
            {
                Uuid = uuid,
                BLLSyncData = new Dictionary<SyncDataTypes, List<SyncData_FieldItem>> { { type, new List<SyncData_FieldItem>(fields) } }
            };
        }

        /// <summary>
        /// Option IDs below 100 are marked TELTERA and the rest Converged; for example, Options(7,
        /// 150) gives 7 as TELTERA and 150 as Converged.
        /// </summary>
        private static OptionsCollection Options(params int[] optionIds)
        {
            var options = new OptionsCollection();
            foreach (int id in optionIds)
            {
                options.OptionsList.Add(new OptionDesItem
                {
                    OptionID = new OptionIDDefinition { OptionInt = id },
                    OptionProductFamily = id < 100 ? ProductFamily.TELTERA : ProductFamily.Converged
                });
            }
            return options;
        }

        [Fact]
        public void RadioRecordsMergeIntoTheConfigurationsSyncDataAndOptionCounts()
        {
            Guid top = Guid.NewGuid(), child = Guid.NewGuid();
            SyncDataSourceOfRecord topRecord = SyncRecord(top, SyncDataTypes.CodeplugProperties, new SyncData_FieldItem("AppSetting", "2"));
            topRecord.HOptionData = Options(7, 150);
            // The child is listed under the top record for both sync data and options.
            topRecord.SyncDataReferChildUuids = new List<Guid> { child };
            topRecord.HoptionReferChildUuids = new List<Guid> { child };
            SyncDataSourceOfRecord childRecord = SyncRecord(child, SyncDataTypes.RadioProperties, new SyncData_FieldItem("ManufacturerName", "child"));
            childRecord.HOptionData = Options(7);
            // Both skip flags are set, so the child counts only through the top record that lists
            // it.
            childRecord.IsSkipForBLLSyncData = true;
            childRecord.IsSkipForHOption = true;

            var configDB = new DBNode("Configs");
            // The UUID of this record is what the merge reads to find the top record.
            configDB.ChildNodesList.Add(new Pritatro.CommonCPS.Server.EntityModel.Record { UUID = top.ToString() });
            var config = new Configuration
            {
                DBNode = configDB,
                ProductFamily = ProductFamily.TELTERA,
                ConfigurationExt = new ConfigurationExtention
                {
                    SyncRecords = new Dictionary<Guid, SyncDataSourceOfRecord> { { top, topRecord }, { child, childRecord } },
                    SyncDataVersionStamp = 4
                }
            };

            RecordToConfigurationProcessForImport.FillSyncDatasourceOfConfiguration(config);

            // The configuration takes its UUID from the record under its DBNode.
            Assert.Equal(top, config.Uuid);
            var merged = config.ConfigurationExt.OSyncDataSource;
            Assert.Equal(4, merged.SyncDataVersionStamp);
            // Each sync data type comes out as a dictionary from field name to value.
            var codeplug = (Dictionary<string, object>)merged.BLLSyncData[SyncDataTypes.CodeplugProperties];
            Assert.Equal("2", codeplug["AppSetting"]);
            // The merged codeplug properties also carry a TELTERAHomeSetUuid key with no value,
            // although no record supplied it.
            Assert.True(codeplug.ContainsKey("TELTERAHomeSetUuid"));
            Assert.Null(codeplug["TELTERAHomeSetUuid"]);
            // the child is skipped on its own and its plain properties are not merged under a parent
            Assert.Null(((Dictionary<string, object>)merged.BLLSyncData[SyncDataTypes.RadioProperties])["ManufacturerName"]);
            // A type that no record supplied is still present, holding null.
            Assert.Null(merged.BLLSyncData[SyncDataTypes.Apk_Application]);
            // option 7 counts for the top record and again for its child; 150 is of another family
            Assert.Equal(new Dictionary<int, int> { { 7, 2 } }, merged.OptionList);
        }

        [Fact]
        public void ConfigurationWithoutARecordIsRefused()
        {
            // The DBNode holds no record and SyncRecords is empty.
            var config = new Configuration
            {
                DBNode = new DBNode("Configs"),
                ProductFamily = ProductFamily.TELTERA,
                ConfigurationExt = new ConfigurationExtention { SyncRecords = new Dictionary<Guid, SyncDataSourceOfRecord>() }
            };

            // The merge throws and leaves OSyncDataSource unset.
            Assert.Throws<Exception>(() => RecordToConfigurationProcessForImport.FillSyncDatasourceOfConfiguration(config));
            Assert.Null(config.ConfigurationExt.OSyncDataSource);
        }

        /// <summary>
        /// A text-to-speech value without "_" is no value: it leaves the announcements merged after it as they are.
        /// </summary>
        [Fact]
        public void TextToSpeechWithoutAValueKeepsTheAnnouncements()
        {
            Guid top = Guid.NewGuid();
            // An announcement with a single Name field, nested inside the Announcements list.
            var announcement = new SyncData_FieldItem("Announcement", new List<SyncData_FieldItem> { new SyncData_FieldItem("Name", "Zone 1") });
            var record = new SyncDataSourceOfRecord
            {
                Uuid = top,
                BLLSyncData = new Dictionary<SyncDataTypes, List<SyncData_FieldItem>>
                {
                    { SyncDataTypes.TextToSpeech, new List<SyncData_FieldItem> { new SyncData_FieldItem("TextToSpeech", "off") } },
                    { SyncDataTypes.VoiceAnnouncement, new List<SyncData_FieldItem> { new SyncData_FieldItem("Announcements", new List<SyncData_FieldItem> { announcement }) } }
                }
            };
            var configDB = new DBNode("Configs");
            configDB.ChildNodesList.Add(new Pritatro.CommonCPS.Server.EntityModel.Record { UUID = top.ToString() });
            var config = new Configuration
            {
                DBNode = configDB,
                ProductFamily = ProductFamily.TELTERA,
                ConfigurationExt = new ConfigurationExtention { SyncRecords = new Dictionary<Guid, SyncDataSourceOfRecord> { { top, record } } }
            };

            RecordToConfigurationProcessForImport.FillSyncDatasourceOfConfiguration(config);

            // Announcements come out as a dictionary from record UUID to announcement names, here
            // top to ["Zone 1"], left untouched by the "off" text-to-speech value.
            var announcements = (Dictionary<Guid, List<string>>)config.ConfigurationExt.OSyncDataSource.BLLSyncData[SyncDataTypes.VoiceAnnouncement];
            Assert.Equal(new[] { "Zone 1" }, announcements[top]);
        }
    }
}
