/*
 * Checks how the TELTERA loader builds documents: the bare structure from the metadata, a default
 * and a maximum configuration for an MVO, and a document opened from a stored configuration.
 * Networks and Field are shared helpers that the other test classes also call, to reach the Wifi
 * records and a record's field by name.
 */
using System.Linq;
using BL.Constructor.Interface;
using BL.Constructor.Service;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;
using Record = Pritatro.CommonCPS.Server.EntityModel.Record;

namespace Security.Tests.Constructor
{
    /// <summary>
    /// The TELTERA documents the loader builds from the metadata (Configs, WiFiList, Wifi, the virtual model and
    /// option sets) and from a stored configuration.
    /// </summary>
    public class LoaderTests
    {
        private readonly IBLLoader loader = BLLoaderFactory.Instance(PACType.TELTERA);

        /// <summary>
        /// Reaches the Wifi child set through the first WiFiList record. The bare structure has no
        /// WiFiList record, so the structure test reads the default records instead.
        /// </summary>
        internal static IRecSet Networks(IBLDocument doc)
        {
            return (IRecSet)((INode)doc.Root.GetRecSetOfTopLevel("WiFiList")[0]).GetChild("Wifi");
        }

        internal static IField Field(IRecord record, string name)
        {
            return ((INodePath)record).GetField(name);
        }

        [Fact]
        public void DefaultStructureHoldsTheConfigurationSetsWithTheirFields()
        {
            IBLDocument doc = loader.GenerateDefaultConfigurationStructure(ProductFamily.TELTERA, null, false);

            // The structure holds one configuration set but no WiFiList record. The Wifi fields
            // are therefore reached through each set's DefRecord rather than through a real
            // record.
            Assert.Equal(1, doc.ConfigurationSet.TotalNum);
            IRecSet wiFiList = doc.Root.GetRecSetOfTopLevel("WiFiList");
            Assert.Equal(0, wiFiList.TotalNum);
            IRecord network = ((IRecSetInternal)((INode)((IRecSetInternal)wiFiList).DefRecord).GetChild("Wifi")).DefRecord;
            // Order is checked as well as names: the three Wi-Fi fields come first, followed by
            // SetName, Comments and LastModifiedDate.
            Assert.Equal(new[] { "TELTERAWiFiSSID", "TELTERAWiFiEncryption", "TELTERAWiFiPassword", "SetName", "Comments", "LastModifiedDate" },
                ((INode)network).Children.Select(n => n.Name));
            Assert.IsAssignableFrom<IListField>(((INode)network).GetChild("TELTERAWiFiEncryption"));
            Assert.True(doc.Root.GetRecSetOfTopLevel("VirtualRadioModel").IsVirtual);
        }

        [Fact]
        public void DefaultConfigurationIsMadeForTheModelAndVersionOfItsMVO()
        {
            IBLDocument doc = loader.GenerateDefaultConfiguration(ProductFamily.TELTERA, StoredConfiguration.Mvo("HK2062A"), false);

            IRecSet model = doc.Root.GetRecSetOfTopLevel("VirtualRadioModel");
            Assert.Equal("HK2062A", ((IStrField)Field(model[0], "RadInfoGeneralModelNumber_A8539")).Value);
            // The codeplug version follows the MVO, which StoredConfiguration.Mvo always builds at
            // R02.00.00.
            Assert.Equal("R02.00.00", doc.CodeplugVersion);
            Assert.Equal(1, doc.Root.GetRecSetOfTopLevel("WiFiList").TotalNum);
        }

        [Fact]
        public void MaxConfigurationFillsEachSetToTheMaximumOfItsTiering()
        {
            // With the last flag true, the Wifi set is filled to 16 records while WiFiList keeps
            // its single record.
            IBLDocument doc = loader.GenerateDefaultConfiguration(ProductFamily.TELTERA, StoredConfiguration.Mvo("HK2062A"), true);

            Assert.Equal(1, doc.Root.GetRecSetOfTopLevel("WiFiList").TotalNum);
            Assert.Equal(16, Networks(doc).TotalNum);
        }

        [Fact]
        public void StoredConfigurationOpensWithItsRecordsAndValues()
        {
            var config = StoredConfiguration.WithNetworks(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" }, new[] { "Office", "ID_TELTERAWifiEncryption_Lov_NONE" });

            IBLDocument doc = loader.OpenBLDocument(config, ProductFamily.TELTERA, DocMode.Full, StoredConfiguration.Mvo("HK2061A"));

            IRecSet networks = Networks(doc);
            Assert.Equal(new[] { "Home", "Office" }, networks.Select(r => ((IStrField)Field(r, "TELTERAWiFiSSID")).Value));
            Assert.Equal("ID_TELTERAWifiEncryption_Lov_WEP", ((IListField)Field(networks[0], "TELTERAWiFiEncryption")).Value);
            // The opened record carries the UUID of the stored record it was loaded from, not a
            // new one.
            Assert.Equal(((Record)StoredConfiguration.Networks(config).ChildNodesList[0]).UUID, networks[0].UUID);
        }
    }
}
