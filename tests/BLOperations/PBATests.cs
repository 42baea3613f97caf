using System.Collections.Generic;
using System.Linq;
using BL.Compile.Interface;
using BL.Compile.Service;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RMCBLL;
using Security.Tests.Constructor;
using Xunit;

namespace Security.Tests.BLOperations
{
    /// <summary>
    /// A TELTERA configuration written to a PBA through the feature operations with the radio loaded into it, and
    /// that PBA imported again: TELTERA's codeplug logic does not unpack a PBA on import, so the import gives the
    /// family's configuration column alone.
    /// </summary>
    public class PBATests
    {
        [Fact]
        public void ExportedConfigurationCarriesItsNetworksAndImportsAsATELTERAConfiguration()
        {
            Configuration config = StoredConfiguration.WithNetworks(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" }, new[] { "Lab", "ID_TELTERAWifiEncryption_Lov_NONE" });
            config.DBNode.ChildNodesList[0].ProductFamily = (int)ProductFamily.TELTERA;
            // The serial, model and codeplug version set here are repeated in the DeviceInfo
            // below, so the export and every read describe the same device.
            var radio = new KeyValuePair<Radio, Codeplug>(
                new TELTERARadio { ProductFamily = (long)ProductFamily.TELTERA, SerialNumber = "752TTA0001", ModelNumber = "HK2062A" },
                new TELTERACodeplug { CodeplugVersion = "R02.00.00" });
            var features = RMCBLLFactory.Get_FeatureOperations_SingleInstance();

            ResultOfExportPBA exported = features.ExportPBA(config, null, radio);
            // The export must report no invalid fields before its PBA object is read back.
            Assert.False(exported.HasInvalidFields);

            var device = new DeviceInfo { Family = "TELTERA", SerialNumber = "752TTA0001", ModelNumber = "HK2062A", CodeplugVersion = "R02.00.00" };
            Assert.Equal("HK2062A", CompileServiceSingleton.Instance.GenerateMVOEntryFromPBA(exported.PbaObject, ProductFamily.TELTERA, device).ModelNumber);
            ICPDocument cpDoc = CompileServiceSingleton.Instance.Decompile(ProductFamily.TELTERA, exported.PbaObject, device);
            // The first Wifi CP set holds one entry per network, in the order they were stored:
            // Home, then Lab.
            Assert.Equal(new object[] { "Home", "Lab" }, cpDoc["Wifi"][0].CPListEntries.Select(e => e["TELTERAWiFiSSID"].CPValue));

            ResultOfImportPBA imported = features.ImportPBA(exported.PbaObject, device, new ImportParameter { IsPasswordRequired = false });

            Assert.Equal(ProductFamily.TELTERA, imported.ConfigColumn.ProductFamily);
            Assert.Null(imported.UnpackedDoc);
        }
    }
}
