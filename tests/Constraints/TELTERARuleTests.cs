using System;
using System.Linq;
using BL.Constructor.Interface;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Security.Tests.Constructor;
using Xunit;
using Record = Pritatro.CommonCPS.Server.EntityModel.Record;

namespace Security.Tests.Constraints
{
    /// <summary>
    /// The TELTERA rules (TELTERA.RadioFeatures.Constraints) on documents the TELTERA loader opens from a stored
    /// configuration: the constraint map attaches them to the sets and fields, the document validates through them.
    /// </summary>
    public class TELTERARuleTests : IDisposable
    {
        private readonly IBLLoader loader = BLLoaderFactory.Instance(PACType.TELTERA);

        public void Dispose()
        {
            DocumentFactorySingleTon.Factory.DisposeAllDocument();
        }

        /// <summary>
        /// A stored configuration whose Configs record holds the given top sets, and the Wi-Fi list that every
        /// configuration holds.
        /// </summary>
        internal static Configuration Stored(params DBNode[] topSets)
        {
            var configs = new DBNode("Configs");
            DBNode config = AddRecord(configs, "Configs");
            config.AddChild(List("WiFiList", "Wifi"));
            foreach (DBNode set in topSets)
            {
                config.AddChild(set);
            }

            return new Configuration { DBNode = configs };
        }

        /// <summary>
        /// A top set of one record that holds the set <paramref name="item"/> of the given records (field name, value, ...).
        /// </summary>
        internal static DBNode List(string list, string item, params string[][] records)
        {
            var listSet = new RefSet { Name = list };
            var itemSet = new RefSet { Name = item };
            AddRecord(listSet, list).AddChild(itemSet);
            foreach (string[] fields in records)
            {
                AddFields(AddRecord(itemSet, item), fields);
            }

            return listSet;
        }

        /// <summary>
        /// A top set of one record of the given fields (field name, value, ...).
        /// </summary>
        internal static DBNode Single(string set, params string[] fields)
        {
            var single = new RefSet { Name = set };
            AddFields(AddRecord(single, set), fields);
            return single;
        }

        private static DBNode AddRecord(DBNode set, string setName)
        {
            var record = new Record { Name = setName, UUID = Guid.NewGuid().ToString() };
            set.AddChild(record);
            return record;
        }

        private static void AddFields(DBNode record, string[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
            {
                record.AddChild(new DBField { Name = fields[i], Value = fields[i + 1] });
            }
        }

        /// <summary>
        /// The stored configuration opened for editing, for the given model.
        /// </summary>
        private IBLDocument Open(Configuration config, string model = "HK2062A")
        {
            IBLDocument doc = loader.OpenBLDocument(config, ProductFamily.TELTERA, DocMode.Full, StoredConfiguration.Mvo(model, "WIFIPSK"));
            DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
            return doc;
        }

        private static IRecSet Items(IBLDocument doc, string list, string item)
        {
            return (IRecSet)((INode)doc.Root.GetRecSetOfTopLevel(list)[0]).GetChild(item);
        }

        /// <summary>
        /// The invalid nodes after a full validation, each with the code of its message.
        /// </summary>
        private static string[] Invalid(IBLDocument doc)
        {
            doc.ValidateAllNodes();
            return doc.GetInvalidNodeList().Select(n => n.Name + ":" + n.InvalidError.MsgCode).ToArray();
        }

        /// <summary>
        /// The radio (Radios) that the per-model rules read: a configuration opened from a radio holds it, with the
        /// model number of the radio's MVO.
        /// </summary>
        [Fact]
        public void AConfigurationOpenedFromARadioHoldsTheRadiosModel()
        {
            IBLDocument doc = loader.OpenConfiguraitonFromRadio(Stored(), StoredConfiguration.Mvo("HK2062A", "WIFIPSK"));

            Assert.Equal("HK2062A", ((IStrField)LoaderTests.Field(doc.Root.GetRecSetOfTopLevel("Radios")[0], "ModelNumber")).Value);
        }

        /// <summary>
        /// The per-model rules (the sets' _External classes) read the radio's model: the white list is hidden for
        /// the models that have no app white list.
        /// </summary>
        [Fact]
        public void TheWhiteListIsHiddenForAModelWithoutIt()
        {
            IBLDocument doc = loader.OpenConfiguraitonFromRadio(Stored(List("WhiteList", "WhiteApp")), StoredConfiguration.Mvo("LTTS-TAB16-CAS", "WIFIPSK"));
            Assert.False(doc.Root.GetRecSetOfTopLevel("WhiteList").Visible);
            DocumentFactorySingleTon.Factory.DisposeAllDocument();

            doc = loader.OpenConfiguraitonFromRadio(Stored(List("WhiteList", "WhiteApp")), StoredConfiguration.Mvo("HK2062A", "WIFIPSK"));
            Assert.True(doc.Root.GetRecSetOfTopLevel("WhiteList").Visible);
        }

        [Fact]
        public void AnApnEntryNeedsEachOfItsFields()
        {
            IBLDocument doc = Open(Stored(List("APNList", "APN",
                new[] { "TELTERACarrier", "Carrier", "PBBMCC", "310", "PBBMNC", "410", "PBBAPN", "", "TELTERAType", "default" })));

            Assert.Equal(new[] { "PBBAPN:" + CPSErrorCodes.PBBMANDATORYFIELDSERROR }, Invalid(doc));

            LoaderTests.Field(Items(doc, "APNList", "APN")[0], "PBBAPN").SetFieldValue("broadband");
            Assert.Empty(Invalid(doc));
        }

        [Fact]
        public void AWhiteListHoldsAnApplicationOnce()
        {
            string[] app = { "TELTERAWhiteListLabel", "Maps", "TELTERAWhiteListID", "com.maps", "TELTERAWhiteListVersion", "2", "TELTERAWhiteListHash", "ab12" };
            IBLDocument doc = Open(Stored(List("WhiteList", "WhiteApp", app, app)));

            Assert.Equal(new[] { "WhiteApp:" + CPSErrorCodes.PBBWHITELISTAPPALREADYEXISTS }, Invalid(doc));
            Assert.Equal("Record 1 and 2 have the same label, ID, version and hash defined.", Items(doc, "WhiteList", "WhiteApp").InvalidError.parameters.Single());

            LoaderTests.Field(Items(doc, "WhiteList", "WhiteApp")[1], "TELTERAWhiteListVersion").SetFieldValue("3");
            Assert.Empty(Invalid(doc));
        }

        [Fact]
        public void AWiFiNetworkNeedsAPasswordUnlessItIsOpenAndADistinctSsid()
        {
            IBLDocument doc = Open(StoredConfiguration.WithNetworks(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_NONE" }, new[] { "Home", "ID_TELTERAWifiEncryption_Lov_NONE" }));
            IRecSet networks = LoaderTests.Networks(doc);

            Assert.Equal(new[] { "TELTERAWiFiSSID:" + CPSErrorCodes.PBBWIFISSIDSHOULDBEUNIQUE, "TELTERAWiFiSSID:" + CPSErrorCodes.PBBWIFISSIDSHOULDBEUNIQUE }, Invalid(doc));

            LoaderTests.Field(networks[1], "TELTERAWiFiSSID").SetFieldValue("Office");
            LoaderTests.Field(networks[1], "TELTERAWiFiEncryption").SetFieldValue("ID_TELTERAWifiEncryption_Lov_WPAWPA2PSK");
            Assert.Equal(new[] { "TELTERAWiFiPassword:" + CPSErrorCodes.PBBWIFIPASSWORDCANNOTNULL }, Invalid(doc));

            LoaderTests.Field(networks[1], "TELTERAWiFiPassword").SetFieldValue("secret");
            Assert.Empty(Invalid(doc));
        }

        [Fact]
        public void AnSi500ConnectsOnlyInAWayThatMayBeChosen()
        {
            IBLDocument doc = Open(Stored(Single("Si500", "PairedRadioConnectionType", "ID_Wired", "PairedRadioConnectionTypeWiredSelectable", "false",
                "PairedRadioConnectionTypeBluetoothSelectable", "true", "PairedRadioConnectionTypeStandaloneSelectable", "false")));
            IListField connection = (IListField)LoaderTests.Field(doc.Root.GetRecSetOfTopLevel("Si500")[0], "PairedRadioConnectionType");

            Assert.Equal(new[] { "PairedRadioConnectionType:" + CPSErrorCodes.PBBSI500SETWIREDNOTSELECTABLE }, Invalid(doc));
            Assert.Equal(new[] { "ID_BLUETOOTH" }, connection.ValidChoices);

            connection.SetFieldValue("ID_BLUETOOTH");
            Assert.Empty(Invalid(doc));
        }
    }
}
