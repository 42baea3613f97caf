using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RMCBLL;
using Security.Tests.Constructor;
using Xunit;

namespace Security.Tests.BLOperations
{
    /// <summary>
    /// A TELTERA configuration written to a PBA through the feature operations, and that PBA read back into a
    /// configuration and a radio.
    /// </summary>
    public class PBATests
    {
        [Fact(Skip = "Loading the radio into the configuration stops in RadioDataTransporter.RtoC_RadioSpecificFields_MultiInstanceInConfig: TELTERA's sync map is not there yet")]
        public void ExportedConfigurationImportsWithItsNetworks()
        {
            Configuration config = StoredConfiguration.WithNetworks(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" }, new[] { "Lab", "ID_TELTERAWifiEncryption_Lov_NONE" });
            config.DBNode.ChildNodesList[0].ProductFamily = (int)ProductFamily.TELTERA;
            var radio = new KeyValuePair<Radio, Codeplug>(
                new TELTERARadio { ProductFamily = (long)ProductFamily.TELTERA, SerialNumber = "752TTA0001", ModelNumber = "HK2062A" },
                new TELTERACodeplug { CodeplugVersion = "R02.00.00" });
            var features = RMCBLLFactory.Get_FeatureOperations_SingleInstance();

            ResultOfExportPBA exported = features.ExportPBA(config, null, radio);
            Assert.False(exported.HasInvalidFields);

            var device = new DeviceInfo { Family = "TELTERA", SerialNumber = "752TTA0001", ModelNumber = "HK2062A", CodeplugVersion = "R02.00.00" };
            ResultOfImportPBA imported = features.ImportPBA(exported.PbaObject, device, new ImportParameter { IsPasswordRequired = false });

            DBNode networks = StoredConfiguration.Networks(imported.ConfigColumn);
            Assert.Equal(new[] { "Home", "Lab" }, networks.ChildNodesList.Select(n => ((DBField)n.GetChild("TELTERAWiFiSSID")).Value));
            Assert.Equal("752TTA0001", imported.EMRadio.Key.SerialNumber);
        }
    }
}
