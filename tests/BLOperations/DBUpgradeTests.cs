/*
 * Checks TELTERA's DB upgrade on configurations built by StoredConfiguration. The first test runs
 * a hand-made R01.00 network row through the RMCBLL upgrade operations to the last data model. The
 * other two call the BL.DBUpgrade layer directly: one for the relationship changes made from
 * finalize-change data, and one for inserting a record into a wrapped DBNode. Each test builds its
 * own configuration, so no state passes between them.
 */
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RMCBLL;
using Security.Tests.Constructor;
using Xunit;
using Record = Pritatro.CommonCPS.Server.EntityModel.Record;

namespace Security.Tests.BLOperations
{
    /// <summary>
    /// A TELTERA configuration stored under data model R01.00, where a network's name was TELTERAWiFiName, brought to
    /// the latest data model by the DB upgrade operations and TELTERA's resolvers.
    /// </summary>
    public class DBUpgradeTests
    {
        [Fact]
        public void LegacyConfigurationKeepsItsNetworkNamesUnderTheRenamedField()
        {
            // The SSID field made from "ignored" is removed below and a TELTERAWiFiName field is
            // put in its place, so the row has the R01.00 layout. The encryption value is left
            // alone and checked after the upgrade.
            Configuration config = StoredConfiguration.WithNetworks(new[] { "ignored", "ID_TELTERAWifiEncryption_Lov_WEP" });
            config.DBNode.ChildNodesList[0].ProductFamily = (int)ProductFamily.TELTERA;
            DBNode network = StoredConfiguration.Networks(config).ChildNodesList[0];
            network.ChildNodesList.RemoveAll(f => f.Name == "TELTERAWiFiSSID");
            network.AddChild(new DBField { Name = "TELTERAWiFiName", Value = "Home" });

            var upgrade = RMCBLLFactory.Get_DBUpgradeOperations_SingleInstance();
            // This checks a precondition: unless R01.00's upgrade info lists the WiFiList set, the
            // rename asserted below would not be exercised.
            Assert.Contains("WiFiList", upgrade.GetDBUpgradeInfo(PACType.TELTERA, new BLVersion("R01.00")).Sets);

            Configuration upgraded = upgrade.UpgradeLegacyConfToLast(PACType.TELTERA, config, new BLVersion("R01.00"));

            // Single shows that the upgrade leaves exactly one network, so the renamed field was
            // not added beside a second copy.
            DBNode upgradedNetwork = StoredConfiguration.Networks(upgraded).ChildNodesList.Single();
            Assert.Equal("Home", ((DBField)upgradedNetwork.GetChild("TELTERAWiFiSSID")).Value);
            Assert.Equal("ID_TELTERAWifiEncryption_Lov_WEP", ((DBField)upgradedNetwork.GetChild("TELTERAWiFiEncryption")).Value);
        }

        [Fact]
        public void NetworkLeftOutOfTheSavedEditHasItsLinkDeleted()
        {
            DBNode networks = StoredConfiguration.Networks(StoredConfiguration.WithNetworks(new[] { "Depot", "ID_TELTERAWifiEncryption_Lov_WEP" }));
            BL.DBUpgrade.DBUpgrade upgrade = BL.DBUpgrade.DBUpgradeFactory.Instance(PACType.TELTERA);
            // The finalize-change data is taken from the stored Depot network before any edit. The
            // empty BLEditSaveDataArg then stands for a saved edit that kept no network.
            var preData = upgrade.GetDBUpgradeFinalizeChangeData(networks);
            var saveData = new BLEditSaveDataArg();

            upgrade.ProcessDBUpgradeSaveData(saveData, preData);

            // The one stored network gives exactly one relationship change, and it is a deletion.
            Assert.Equal(RelationshipModifier.DELETE, Assert.Single(saveData.RelationshipChanges).RelationshipChange);
        }

        [Fact]
        public void NetworkInsertedFirstIsStoredFirst()
        {
            DBNode networks = StoredConfiguration.Networks(StoredConfiguration.WithNetworks(new[] { "Depot", "ID_TELTERAWifiEncryption_Lov_WEP" }));
            var network = new Record { Name = "Wifi", UUID = "first" };

            // The networks node is wrapped and the new record is inserted at index 0. Assert.Same
            // shows that the wrapped Record object itself is placed ahead of Depot, not a copy of
            // it.
            new BL.DBUpgrade.DBNodeTreeNode(networks).InsertChildRecord(new BL.DBUpgrade.DBNodeTreeNode(network), 0);

            Assert.Same(network, networks.ChildNodesList[0]);
        }
    }
}
