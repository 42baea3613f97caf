/*
 * Checks the round trip between a TELTERA document and its DB form: field attributes and the
 * mandatory set read from the metadata, a document record turned into a DBNode and reopened, and
 * the add and modify updates drawn from an edited document's change log. Each test opens its own
 * document from a tree built by StoredConfiguration, on an HK2061A MVO given no options.
 */
using System.Linq;
using BL.Constructor.Attribute;
using BL.Constructor.Interface;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using BL.DBNodeOperation;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;

namespace Security.Tests.Constructor
{
    /// <summary>
    /// The way between a TELTERA document and the DB: field attributes and set settings, a record as a DBNode and
    /// back, and the DB updates of a document's change log.
    /// </summary>
    public class DBNodeTests
    {
        private readonly IBLLoader loader = BLLoaderFactory.Instance(PACType.TELTERA);

        /// <summary>
        /// Each argument is an (SSID, encryption) pair. The document is not begun for editing here,
        /// so the change-log test calls BeginEditDocument itself before it edits.
        /// </summary>
        private IBLDocument Open(params string[][] networks)
        {
            return loader.OpenBLDocument(StoredConfiguration.WithNetworks(networks), ProductFamily.TELTERA, DocMode.Full, StoredConfiguration.Mvo("HK2061A"));
        }

        [Fact]
        public void FieldAttributesAndSetSettingsComeFromTheMetadata()
        {
            CPField password = BLAttrService.Instance(PACType.TELTERA).GetFieldAttribute("Wifi", "TELTERAWiFiPassword");
            Assert.Equal("String", password.FieldType);
            Assert.Equal(63, password.MaxLength);
            // Single throws unless the password field lists exactly one original version for
            // TELTERA, so a second TELTERA entry in the metadata fails the test as well.
            Assert.Equal("R01.00.00", password.OriginalVersions.Single(v => v.ProductFamily == ProductFamily.TELTERA).Version);

            // WiFiList is expected to be the only mandatory set, and the opened document marks its
            // top-level WiFiList set as mandatory.
            Assert.Equal(new[] { "WiFiList" }, BLAttrService.Instance(PACType.TELTERA).GetMandatoryRecsets());
            Assert.True(Open().Root.GetRecSetOfTopLevel("WiFiList").IsMandatory);
        }

        [Fact]
        public void RecordTurnsIntoADBNodeThatOpensAsTheSameRecord()
        {
            IRecord network = LoaderTests.Networks(Open(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" }))[0];

            // Convert returns a set node whose first child is the record. Only that record is
            // grafted into the empty stored Wifi set, so the reopened configuration holds exactly
            // one network.
            DBNode node = new RecordToDBNodeUtil().Convert("Wifi", network);
            Configuration config = StoredConfiguration.WithNetworks();
            StoredConfiguration.Networks(config).AddChild(node.ChildNodesList[0]);
            IBLDocument reopened = loader.OpenBLDocument(config, ProductFamily.TELTERA, DocMode.Full, StoredConfiguration.Mvo("HK2061A"));

            IRecord back = LoaderTests.Networks(reopened).Single();
            // The UUID survives the round trip, so the reopened record keeps the identity of the
            // one that was converted.
            Assert.Equal(network.UUID, back.UUID);
            Assert.Equal("Home", ((IStrField)LoaderTests.Field(back, "TELTERAWiFiSSID")).Value);
            Assert.Equal("ID_TELTERAWifiEncryption_Lov_WEP", ((IListField)LoaderTests.Field(back, "TELTERAWiFiEncryption")).Value);
        }

        [Fact]
        public void ChangeLogGivesTheDBUpdatesOfTheEditedAndAddedRecords()
        {
            IBLDocument doc = Open(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" });
            DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
            IRecSet networks = LoaderTests.Networks(doc);
            ((IStrField)LoaderTests.Field(networks[0], "TELTERAWiFiSSID")).Value = "Away";
            ((IStrField)LoaderTests.Field(networks.AppendRecordWiChildSet(), "TELTERAWiFiSSID")).Value = "Office";

            // Key holds the list of DB updates. The edited first network yields one modify update
            // and the appended record yields one add update; Single fails if either kind appears
            // twice.
            var updates = ChangeLogUtility.GetSaveData(doc.GetDocChangedLog(), PACType.TELTERA).Key;

            DBUpdate modified = updates.Single(u => u.recordModifier == RecordModifier.modify);
            Assert.Equal("Away", Value(modified, "TELTERAWiFiSSID"));
            DBUpdate added = updates.Single(u => u.recordModifier == RecordModifier.add);
            Assert.Equal("Office", Value(added, "TELTERAWiFiSSID"));
            // The encryption of the appended record was never set, so its stored field is expected
            // to be flagged to take the MVO default.
            Assert.True(((Field)added.node.ChildNodesList[0].GetChild("TELTERAWiFiEncryption")).UseMVODefault);
            Assert.Equal("R01.00.00", added.ImpactedProductFamilyAndVersion[ProductFamily.TELTERA]);
        }

        /// <summary>
        /// The update's node is the Wifi set, and its first child is the record. The cast to Field
        /// exposes the stored value of the named field.
        /// </summary>
        private static string Value(DBUpdate update, string field)
        {
            Assert.Equal("Wifi", update.node.Name);
            return ((Field)update.node.ChildNodesList[0].GetChild(field)).Value;
        }
    }
}
