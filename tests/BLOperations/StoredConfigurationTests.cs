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

            IRecord home = LoaderTests.Networks(doc)[0];
            Assert.True(operations.TrySetFieldValueByStringValue(LoaderTests.Field(home, "TELTERAWiFiSSID"), "Office"));
            Assert.True(operations.CanSaveDoc(PACType.TELTERA, doc));

            BLEditSaveDataArg saveData = operations.GetSaveDataFromDoc(PACType.TELTERA, doc);
            DBUpdate update = Assert.Single(saveData.UpdatedRecords);
            Assert.Equal(RecordModifier.modify, update.recordModifier);
            Assert.Equal("Wifi", update.node.Name);
            Record saved = (Record)update.node.ChildNodesList.Single();
            Assert.Equal(home.UUID, saved.UUID);
            Assert.Equal("Office", ((DBField)saved.GetChild("TELTERAWiFiSSID")).Value);
        }
    }
}
