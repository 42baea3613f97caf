/*
 * Drives the BL operations facade on stored TELTERA configurations. A configuration from
 * StoredConfiguration is opened with the HK2062A MVO, edited between BeginAction and EndAction,
 * and turned into a BLEditSaveDataArg whose updated records and relationship changes are checked.
 * Networks and fields are reached through the LoaderTests helpers. The last test calls the UUID
 * replacement utility directly on a small hand-built tree.
 */
using System;
using System.Linq;
using BL.Core.Interface;
using BL.Operations;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Security.Tests.Constructor;
using Xunit;
using Record = Pritatro.CommonCPS.Server.EntityModel.Record;

namespace Security.Tests.BLOperations
{
    /// <summary>
    /// A stored TELTERA configuration opened through the operations, one of its networks renamed, and the save data
    /// the operations make of that change.
    /// </summary>
    public class StoredConfigurationTests
    {
        [Fact]
        public void ChangedNetworkIsSavedAsAnUpdateOfItsRecord()
        {
            Configuration config = StoredConfiguration.WithNetworks(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" }, new[] { "Lab", "ID_TELTERAWifiEncryption_Lov_NONE" });
            config.DBNode.ChildNodesList[0].ProductFamily = (int)ProductFamily.TELTERA;
            IOperations operations = OperationFactory.Instance;

            IBLDocument doc = operations.OpenConfiguration(config, StoredConfiguration.Mvo("HK2062A"));

            // Index 0 is Home, the first network given to WithNetworks. Its UUID is checked
            // against the saved record later.
            IRecord home = LoaderTests.Networks(doc)[0];
            // The edit sits between BeginAction and EndAction. CanSaveDoc, called after EndAction,
            // shows that the change was taken up by the document.
            doc.BeginAction();
            Assert.True(operations.TrySetFieldValueByStringValue(LoaderTests.Field(home, "TELTERAWiFiSSID"), "Office"));
            doc.EndAction();
            Assert.True(operations.CanSaveDoc(PACType.TELTERA, doc));

            BLEditSaveDataArg saveData = operations.GetSaveDataFromDoc(PACType.TELTERA, doc);
            // Only Home changed, so there is exactly one update. It modifies the Wifi node and
            // carries one record with Home's existing UUID, so the change is not saved as a new
            // record.
            DBUpdate update = Assert.Single(saveData.UpdatedRecords);
            Assert.Equal(RecordModifier.modify, update.recordModifier);
            Assert.Equal("Wifi", update.node.Name);
            Record saved = (Record)update.node.ChildNodesList.Single();
            Assert.Equal(home.UUID, saved.UUID);
            Assert.Equal("Office", ((DBField)saved.GetChild("TELTERAWiFiSSID")).Value);
        }

        [Fact]
        public void DeletedNetworkIsSavedAsItsOneDeletionAndAnUnchangedConfigurationAsNothing()
        {
            Configuration config = StoredConfiguration.WithNetworks(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" }, new[] { "Lab", "ID_TELTERAWifiEncryption_Lov_NONE" }, new[] { "Cafe", "ID_TELTERAWifiEncryption_Lov_NONE" });
            config.DBNode.ChildNodesList[0].ProductFamily = (int)ProductFamily.TELTERA;
            IOperations operations = OperationFactory.Instance;
            IBLDocument doc = operations.OpenConfiguration(config, StoredConfiguration.Mvo("HK2062A"));

            // Before any edit, CanSaveDoc is false and the save data holds neither updates nor
            // relationship changes. This is the baseline for the deletion below.
            Assert.False(operations.CanSaveDoc(PACType.TELTERA, doc));
            BLEditSaveDataArg unchanged = operations.GetSaveDataFromDoc(PACType.TELTERA, doc);
            Assert.Empty(unchanged.UpdatedRecords);
            Assert.Empty(unchanged.RelationshipChanges);

            IRecSet networks = LoaderTests.Networks(doc);
            // Lab is the middle network of three, so deleting it leaves Cafe to take index 1.
            IRecord lab = networks[1];
            doc.BeginAction();
            ((IEditor)operations).DeleteOneRecord(networks, lab.UUID);
            doc.EndAction();

            // The change log's deleted records hold Lab's UUID and nothing else.
            Assert.Equal(new[] { lab.UUID }, doc.GetDocChangedLog().DelRecords.Keys);
            BLEditSaveDataArg saveData = operations.GetSaveDataFromDoc(PACType.TELTERA, doc);
            DBUpdate update = Assert.Single(saveData.UpdatedRecords);
            // The one update is a deletion of the Wifi node's record with Lab's UUID.
            Assert.Equal(RecordModifier.delete, update.recordModifier);
            Assert.Equal(lab.UUID, ((Record)update.node.ChildNodesList.Single()).UUID);
            // Cafe moves up into Lab's place: its new order is saved beside the deletion.
            Assert.Equal(new[] { RelationshipModifier.delete + " " + lab.UUID, RelationshipModifier.order + " " + networks[1].UUID },
                saveData.RelationshipChanges.Select(r => r.RelationshipChange + " " + r.Child.UUID));
        }

        /// <summary>
        /// A copied set takes new record ids, and a reference follows its record to the new id even when that record
        /// comes after it.
        /// </summary>
        [Fact]
        public void CopiedRecordsKeepTheirReferencesUnderNewIds()
        {
            var referrer = new Record { UUID = Guid.NewGuid().ToString() };
            var referred = new Record { UUID = Guid.NewGuid().ToString() };
            var reference = new DBRefField { Name = "Network", Value = referred.UUID };
            referrer.ChildNodesList.Add(reference);
            var root = new DBNode("CopySet");
            root.ChildNodesList.Add(referrer);
            root.ChildNodesList.Add(referred);

            // The referrer comes before the record it refers to. referred.UUID is read again after
            // the call, so the assertion holds only if the DBRefField's value matches whatever id
            // the referred record ends up with.
            BL.Operations.Utility.DBNodeUuidReplaceUtility.ReplaceGuid(root);

            Assert.Equal(referred.UUID, reference.Value);
        }
    }
}
