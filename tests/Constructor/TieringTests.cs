/*
 * Checks the TELTERA MVO handler: the catalogue of versions, models and options, applying an MVO
 * to an opened document, PCI fields by firmware, options a configuration uses that a radio lacks,
 * and MTF data for an unknown field. Some tests build tiering data by hand or reach an accessor
 * through reflection. The last test uses the Converged handler only for calls that read no
 * Converged metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Constructor.Interface;
using BL.Constructor.ModelTiering;
using BL.Constructor.ModelTiering.Engine;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Operations;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;
using TierField = BL.Constructor.ModelTiering.Field;
using TierRecord = BL.Constructor.ModelTiering.Record;

namespace Security.Tests.Constructor
{
    /// <summary>
    /// The TELTERA MVO rules: the catalogue of versions, models and options, applying an MVO to a document, and
    /// the options a configuration uses that a radio lacks; Converged's tiering classes found by name.
    /// </summary>
    public class TieringTests
    {
        /// <summary>
        /// One TELTERA handler serves the tests; each call receives the document or MVO it works on
        /// as an argument.
        /// </summary>
        private readonly IMVOHanlder handler = MVOHandlerFactory.Instance(PACType.TELTERA);

        [Fact]
        public void CatalogueListsTheSupportedVersionsModelsAndOptions()
        {
            Assert.Equal(new[] { "R01.00.00", "R02.00.00" }, handler.GetSupportedVersions(ProductFamily.TELTERA).Select(v => v.ToString()));
            Assert.Equal("R02.00.00", handler.GetMaxSupportedVersion(ProductFamily.TELTERA).ToString());
            BLVersion version = new BLVersion("R02.00.00");
            Assert.Equal(new[] { "TELTERA" }, handler.GetProductIdentifierList(ProductFamily.TELTERA, version, default(RegionName)));
            Assert.Equal(new[] { "HK2061A", "HK2062A" }, handler.GetModelNumberList(ProductFamily.TELTERA, version, "TELTERA", default(RegionName)));

            // HK2062A offers WIFIPSK and MCS, and HK2061A offers only WIFIPSK. The order of the
            // options is asserted too.
            Assert.Equal(new[] { "WIFIPSK", "MCS" }, handler.GetAvailableOptions(StoredConfiguration.Mvo("HK2062A")).Select(o => o.OptionID));
            Assert.Equal(new[] { "WIFIPSK" }, handler.GetAvailableOptions(StoredConfiguration.Mvo("HK2061A")).Select(o => o.OptionID));
        }

        [Fact]
        public void AppliedMVOTiersOutFieldsByOptionAndGivesNewRecordsItsDefaults()
        {
            IBLDocument doc = BLLoaderFactory.Instance(PACType.TELTERA).OpenBLDocument(
                StoredConfiguration.WithNetworks(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" }), ProductFamily.TELTERA, DocMode.Full, StoredConfiguration.Mvo("HK2061A"));
            IRecSet networks = LoaderTests.Networks(doc);
            // On HK2061A without options, the password field is tiered out and a new record's
            // encryption defaults to NONE.
            Assert.True(LoaderTests.Field(networks[0], "TELTERAWiFiPassword").TieredOut);
            Assert.Equal("ID_TELTERAWifiEncryption_Lov_NONE", ((IListField)LoaderTests.Field(networks.AppendRecordWiChildSet(), "TELTERAWiFiEncryption")).Value);

            // Applying HK2062A with WIFIPSK brings the password back. The existing record keeps
            // its stored WEP value, and only the default for new records changes, to WPA/WPA2 PSK.
            handler.ApplyMVO(doc, StoredConfiguration.Mvo("HK2062A", "WIFIPSK"));

            Assert.False(LoaderTests.Field(networks[0], "TELTERAWiFiPassword").TieredOut);
            Assert.Equal("ID_TELTERAWifiEncryption_Lov_WEP", ((IListField)LoaderTests.Field(networks[0], "TELTERAWiFiEncryption")).Value);
            Assert.Equal("ID_TELTERAWifiEncryption_Lov_WPAWPA2PSK", ((IListField)LoaderTests.Field(networks.AppendRecordWiChildSet(), "TELTERAWiFiEncryption")).Value);
        }

        [Fact]
        public void PCIBitsAreSetFromTheirMinimumHostVersionOn()
        {
            IBLDocument doc = BLLoaderFactory.Instance(PACType.TELTERA).GenerateDefaultConfigurationStructure(ProductFamily.TELTERA, null, false);

            Assert.Equal(new[] { "R02.00.00" }, handler.GetPCIFirmwareVersionList());
            // R02.00.00 is the only PCI firmware version listed. Asking for R01.00.00 yields no
            // PCI field, while R02.00.00 yields only MCS.
            Assert.Empty(handler.GetPCIFieldsByFirmware(doc, StoredConfiguration.Mvo("HK2062A"), "R01.00.00"));
            Assert.Equal(new[] { "MCS" }, handler.GetPCIFieldsByFirmware(doc, StoredConfiguration.Mvo("HK2062A"), "R02.00.00").Select(b => b.Key));
        }

        [Fact]
        public void OptionMismatchNamesTheConfigurationOptionsTheRadioLacks()
        {
            // The configuration lists two option numbers, but the radio has bought only WIFIPSK,
            // so the check is expected to report MCS alone.
            var arg = new OptionMismatchCheckArg
            {
                ProductFamily = ProductFamily.TELTERA,
                ModelNumber = "HK2062A",
                ConfigurationOptionList = new List<int> { 0, 1 },
                RadioPurchaseOptionCollection = new OptionsCollection { new HOption { OptionID = "WIFIPSK", OptionTag = "WIFIPSK" } }
            };

            Assert.Equal(new[] { "MCS" }, handler.RadioOptionCheck(arg).Select(f => f.OptionID));
        }

        [Fact]
        public void FPSDefaultsOfEmbeddedRecordsAreKeptUnderTheirOwnRecord()
        {
            // Both outer records hold an embedded record numbered 1 with an MCS-controlled FPS
            // default: A under record 1 and B under record 2. Because the embedded numbers clash,
            // the asserts show that the defaults are keyed by the outer record number and are kept
            // apart.
            Func<int, string, EmbeddedRecord> embedded = (number, value) => new EmbeddedRecord
            {
                number = number,
                DefaultValueEmbeddedRecord = new List<MTFSetting> { new MTFSetting { option = "MCS", Value = value, IsFPSOptionControl = true } }
            };
            Func<int, EmbeddedRecord, TierRecord> record = (number, child) => new TierRecord
            {
                number = number,
                DefaultValueRecord = new List<MTFSetting>(),
                EmbeddedRecord = new List<EmbeddedRecord> { child }
            };
            var field = new TierField
            {
                name = "FPSField",
                DefaultValuePerRecords = new DefaultValuePerRecords
                {
                    DefaultValuePerRecord = new DefaultValuePerRecord { Record = new List<TierRecord> { record(1, embedded(1, "A")), record(2, embedded(1, "B")) } }
                }
            };
            // The option dictionary turns MCS on. The record-set definitions are left empty
            // because only the field is read.
            var data = new CModelTieringData("R02.00.00", new Dictionary<string, bool> { { "MCS", true } }, new Fields { Field = new List<TierField> { field } }, new Recordsets());

            // The call is made for what it leaves in PossibleFPSDefaultValue; no result of it is
            // read.
            data.GetData("FPSField", false);

            Assert.Equal(new[] { "A" }, data.PossibleFPSDefaultValue[1]);
            Assert.Equal(new[] { "B" }, data.PossibleFPSDefaultValue[2]);
        }

        [Fact]
        public void SupportedVersionsAreReadFromTheResourceOfEachPrefix()
        {
            // The accessor is found by name in the tiering assembly through reflection. Invoke is
            // given a null target, so GetSupportedVersions is called as a static method with a
            // resource prefix and the PAC type.
            var getSupportedVersions = typeof(CModelTieringData).Assembly.GetType("BL.Constructor.ModelTiering.Engine.SupportedVersionAccessor").GetMethod("GetSupportedVersions");
            Func<string, object> read = prefix => getSupportedVersions.Invoke(null, new object[] { prefix, PACType.TELTERA });

            // A prefix that matches no resource gives null rather than an empty result, while the
            // ModelTiering prefix gives a value.
            Assert.Null(read("TELTERA.Metadata.NoSuchFolder."));
            Assert.NotNull(read("TELTERA.Metadata.ModelTiering."));
        }

        [Fact]
        public void MTFDataOfAFieldWithoutAttributesHasNoDefault()
        {
            // Each entry pairs a set name with a field name, and the result is keyed as set.field.
            // A field with no attributes comes back with a null default and is not tiered out.
            var data = handler.GetMTFData(new Dictionary<string, string> { { "Wifi", "NoSuchField" } }, StoredConfiguration.Mvo("HK2062A"));

            Assert.Null(data["Wifi.NoSuchField"].DefaultValue);
            Assert.False(data["Wifi.NoSuchField"].TieredOut);
        }

        [Fact]
        public void ModelsOfAnAliasAreInItsAliasMapAndNoOthers()
        {
            IConstructorOperations operations = OperationFactory.Instance;

            // HK2061A and HK2062A are both in the a_TELTERA alias map, and HK2063A is not.
            Assert.True(operations.CheckModelNumberInAliasMap(ProductFamily.TELTERA, "HK2061A", "a_TELTERA"));
            Assert.True(operations.CheckModelNumberInAliasMap(ProductFamily.TELTERA, "HK2062A", "a_TELTERA"));
            Assert.False(operations.CheckModelNumberInAliasMap(ProductFamily.TELTERA, "HK2063A", "a_TELTERA"));
        }

        [Fact]
        public void ConvergedTieringClassesAreFoundByTheProductLineName()
        {
            // Converged's metadata (ABCPlus) is not here: only the calls that need none.
            IMVOHanlder converged = MVOHandlerFactory.Instance(PACType.Converged);
            var fpsValues = new Dictionary<string, string> { { "FPSField", "1" } };

            // ConvertFPSFieldsToGUIValue hands back the very dictionary it was given.
            // GetOptionsCollection with a null argument returns an empty collection.
            Assert.Same(fpsValues, converged.ConvertFPSFieldsToGUIValue(new MVOEntry { Productfamily = ProductFamily.Converged }, fpsValues));
            Assert.Empty(converged.GetOptionsCollection(ProductFamily.Converged, null));
        }
    }
}
