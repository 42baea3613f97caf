/*
 * Builds a TELTERA document with a model number and one WPA Wi-Fi network, then asks the TELTERA
 * CMDBLL logic manager to fill a PBA for writing a target codeplug over a current one. The tests
 * read back which file sets the PBA holds and in what order. They also check which applications
 * land in the install and uninstall sets by version code, and the firmware image, reboot count,
 * validation info and Wi-Fi XML. A factory reset, a legacy Wi-Fi form for model HK2062A and a
 * missing certificate list each have their own test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.Core.Service;
using BL.RFHooks;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;

namespace Security.Tests.Operations
{
    /// <summary>
    /// The write package of a TELTERA device: the TELTERA CMDBLL plug-in (loaded by the RF handler factory from its
    /// repository manager) turns the target codeplug row and the BL document into the PBA's file sets.
    /// </summary>
    public class TELTERAWriteTests : IDisposable
    {
        private readonly IDocumentFactory factory = DocumentFactorySingleTon.Factory;

        public void Dispose()
        {
            factory.DisposeAllDocument();
        }

        /// <summary>
        /// A TELTERA radio document: the radio (model number) and a Wi-Fi list that holds one WPA network.
        /// </summary>
        private IBLDocument NewDocument(string modelNumber)
        {
            // Sets are built and linked while the document is under construction; records are
            // appended before BeginEditDocument and field values are set after it.
            IBLDocument doc = factory.CreateBLDocument(DocMode.CPS, ProductFamily.TELTERA);
            factory.BeginConstructDocument(doc);

            IRecSet radios = NewRecSet("Radios", 1, 1, SetType.Structure);
            doc.Root.AddChild(radios);
            radios.AddChild(NewField("StringField", "ModelNumber"));
            IRecSet configs = NewRecSet("Configs", 1, 1, SetType.Structure);
            doc.Root.AddChild(configs);
            IRecSet wifiList = NewRecSet("WiFiList", 1, 1, SetType.TopSet);
            configs.AddChild(wifiList);
            // Wifi may hold 0 to 8 networks; one record is appended below.
            IRecSet wifi = NewRecSet("Wifi", 0, 8, SetType.EmbededSet);
            wifiList.AddChild(wifi);
            wifi.AddChild(NewField("StringField", "TELTERAWiFiSSID"));
            IListField encryption = (IListField)NewField("ListField", "TELTERAWiFiEncryption");
            // The choices get keys 0, 1 and 2 from their positions, so WPA/WPA2 PSK has key 2.
            encryption.ValueChoiceMap = new[] { "ID_TELTERAWifiEncryption_Lov_NONE", "ID_TELTERAWifiEncryption_Lov_WEP", "ID_TELTERAWifiEncryption_Lov_WPAWPA2PSK" }
                .Select((name, key) => new KeyValuePair<int, ValueChoiceInfo>(key, new ValueChoiceInfo { Name = name, Visibility = true }))
                .ToList();
            // A network without a set value has no encryption.
            encryption.Default = "ID_TELTERAWifiEncryption_Lov_NONE";
            wifi.AddChild(encryption);
            wifi.AddChild(NewField("StringField", "TELTERAWiFiPassword"));

            radios.AppendRecordsWiChildSet(1);
            configs.AppendRecordsWiChildSet(1);
            // Looked up again from the root, so it refers to the WiFiList of the Configs record
            // just appended.
            wifiList = doc.Root.GetRecSetByAbsOrRelPath("/Configs[0]/WiFiList");
            wifiList.AppendRecordsWiChildSet(1);
            // Adds one network record under the first WiFiList record.
            wifiList[0].GetRecSetByAbsOrRelPath("Wifi").AppendRecordsWiChildSet(1);
            factory.BeginEditDocument(doc);

            doc.CurRadio.GetField<IStrField>("ModelNumber").Value = modelNumber;
            IRecord network = wifiList[0].GetRecSetByAbsOrRelPath("Wifi")[0];
            network.GetField<IStrField>("TELTERAWiFiSSID").Value = "Depot";
            // With WPA chosen, the written XML is expected to carry a WPA key and no WEP key.
            network.GetField<IListField>("TELTERAWiFiEncryption").Value = "ID_TELTERAWifiEncryption_Lov_WPAWPA2PSK";
            network.GetField<IStrField>("TELTERAWiFiPassword").Value = "secret";
            return doc;
        }

        /// <summary>
        /// Marks each set as residing in the TELTERA family.
        /// </summary>
        private static IRecSet NewRecSet(string name, int min, int max, SetType type)
        {
            IRecSet set = ElementFactorySingleton.Factory.CreateRecSet(name, min, max);
            set.RecSetType = type;
            set.ResideProductFamily = ProductFamily.TELTERA;
            return set;
        }

        /// <summary>
        /// Marks the field as TELTERA both where it resides and where it is packed.
        /// </summary>
        private static IField NewField(string type, string name)
        {
            IField field = ElementFactorySingleton.Factory.CreateField(type, name);
            field.ResideProductFamily = ProductFamily.TELTERA;
            field.PackUsedProductFamily = ProductFamily.TELTERA;
            return field;
        }

        /// <summary>
        /// An application with a fresh file UUID; its versionCode is compared with the current
        /// codeplug's to decide install and uninstall.
        /// </summary>
        private static TELTERAApplication App(string name, int versionCode)
        {
            return new TELTERAApplication { FileUuid = Guid.NewGuid(), PackageName = name, PackageVersionCode = versionCode };
        }

        /// <summary>
        /// The write of a document onto a device: the PBA the plug-in fills from the codeplug the device holds
        /// (current) and the one to write (target).
        /// </summary>
        private static PbaObject Write(IBLDocument doc, TELTERACodeplug current, TELTERACodeplug target)
        {
            CMDBLLLogicManager logic = RFHandlerFactory.Instance().GetCMDBLLLogicManager(PACType.TELTERA);
            // The context gets its own PbaObject, but the results are read from the separate pba
            // passed to ProcessFileItemBeforeWrite.
            ContextForWriteTarget context = new ContextForWriteTarget(new PbaObject(), current, doc, target, new TELTERARadio(),
                new TELTERADeviceInfo { Family = "TELTERA", SerialNumber = "743TVA0001" });
            PbaObject pba = new PbaObject();
            logic.ProcessFileItemBeforeWrite(context, pba);
            return pba;
        }

        [Fact]
        public void AWritePackageHoldsWhatTheTargetCodeplugChangesAndTheDocumentsConfiguration()
        {
            IBLDocument doc = NewDocument("HK2155A");
            Guid firmware = Guid.NewGuid();
            // The current codeplug holds com.maps at version 1 and com.old at version 3.
            TELTERACodeplug current = new TELTERACodeplug
            {
                TELTERAApplications = new List<TELTERAApplication> { App("com.maps", 1), App("com.old", 3) }
            };
            TELTERACodeplug target = new TELTERACodeplug
            {
                RadioUuid = Guid.NewGuid(),
                ConfigurationUuid = Guid.NewGuid(),
                Configuration = new Configuration { Name = "Depot" },
                TELTERAFirmwareUuid = firmware,
                TELTERAFirmware = new TELTERAFile { FileUuid = firmware, supportDevCfgVer = "2.1" },
                AppCFS = "<CFS><LICENSES><TELTERAProvisioningPackage>32</TELTERAProvisioningPackage></LICENSES></CFS>",
                TELTERAApplications = new List<TELTERAApplication> { App("com.maps", 2), App("com.ptt", 1) },
                TELTERACertificates = new List<TELTERACertificate>()
            };

            PbaObject pba = Write(doc, current, target);

            // File sets come in this order: license, install, uninstall, configuration.
            Assert.Equal(new[] { "TELTERALicense", "TELTERAApplicationInstall", "TELTERAApplicationUninstall", "Configuration" },
                pba.FileSetList.Select(set => set.Name));
            // The target firmware becomes the single memory image with one reboot, and its
            // supported device configuration version goes into the validation info.
            Assert.Equal(firmware.ToString(), pba.UpdateData.MemoryImages.Single().FileUuid);
            Assert.Equal(1, pba.RebootCount);
            Assert.Equal("2.1", pba.ValidationInfos.Single(info => info.Name == "FirmwareSupportedDevCfgVer").Value);
            Assert.Equal(target.RadioUuid.ToString(), pba.RadioUuid);
            // com.maps goes from 1 to 2 and com.ptt is new, so both are installed; com.old is
            // absent from the target and is uninstalled.
            Assert.Equal(new[] { "com.maps", "com.ptt" }, pba.FileSetList[1].FileItemsList.Select(item => item.Name));
            Assert.Equal(new[] { "com.old" }, pba.FileSetList[2].FileItemsList.Select(item => item.Name));

            // The configuration set holds only the WiFiList file, whose XML names the network, its
            // WPA mode and its password.
            FileItem wifiList = pba.FileSetList[3].FileItemsList.Single();
            Assert.Equal("WiFiList", wifiList.Name);
            string xml = Encoding.UTF8.GetString(wifiList.FileContent);
            Assert.Contains("<parm name=\"WIFI_SSID\" value=\"Depot\" />", xml);
            Assert.Contains("<parm name=\"WIFI_SEC_MODE\" value=\"WPA/WPA2 PSK\" />", xml);
            Assert.Contains("<parm name=\"WIFI_WPA_PSK\" value=\"secret\" />", xml);
            Assert.DoesNotContain("WIFI_WEP_KEY", xml);
        }
    
        [Fact]
        public void AnAppGoingBackToAnOlderVersionIsUninstalledAndAnUpgradedOneIsNot()
        {
            IBLDocument doc = NewDocument("HK2155A");
            TELTERACodeplug current = new TELTERACodeplug
            {
                TELTERAApplications = new List<TELTERAApplication> { App("com.maps", 1), App("com.ptt", 5) }
            };
            TELTERACodeplug target = new TELTERACodeplug
            {
                TELTERAApplications = new List<TELTERAApplication> { App("com.maps", 2), App("com.ptt", 4) },
                TELTERACertificates = new List<TELTERACertificate>()
            };

            PbaObject pba = Write(doc, current, target);

            // com.maps moves from 1 to 2 and is only installed; com.ptt moves from 5 to 4 and
            // appears in both sets.
            Assert.Equal(new[] { "com.maps", "com.ptt" }, pba.FileSetList.Single(set => set.Name == "TELTERAApplicationInstall").FileItemsList.Select(item => item.Name));
            Assert.Equal(new[] { "com.ptt" }, pba.FileSetList.Single(set => set.Name == "TELTERAApplicationUninstall").FileItemsList.Select(item => item.Name));
        }

        [Fact]
        public void AFactoryResetSendsNothingElse()
        {
            IBLDocument doc = NewDocument("HK2155A");
            // The target carries a configuration, firmware and an app, yet the reset is expected
            // to send none of them.
            TELTERACodeplug target = new TELTERACodeplug
            {
                IsFactoryReset = true,
                ConfigurationUuid = Guid.NewGuid(),
                TELTERAFirmwareUuid = Guid.NewGuid(),
                TELTERAApplications = new List<TELTERAApplication> { App("com.ptt", 1) }
            };

            PbaObject pba = Write(doc, new TELTERACodeplug(), target);

            Assert.True(pba.IsFactoryResetOp);
            Assert.Equal(1, pba.RebootCount);
            Assert.Empty(pba.FileSetList);
            Assert.Empty(pba.UpdateData.MemoryImages);
        }

        [Fact]
        public void AFusionAccessoryTakesItsWiFiListInTheLegacyForm()
        {
            // Model HK2062A is expected to get the legacy Wi-Fi form.
            IBLDocument doc = NewDocument("HK2062A");
            TELTERACodeplug target = new TELTERACodeplug { ConfigurationUuid = Guid.NewGuid(), TELTERACertificates = new List<TELTERACertificate>() };

            PbaObject pba = Write(doc, new TELTERACodeplug(), target);

            string xml = Encoding.UTF8.GetString(pba.FileSetList.Single(set => set.Name == "Configuration").FileItemsList.Single().FileContent);
            // Legacy names carry a WIFI_STA_ prefix and an index attribute, and the WEP key is
            // written as NotConfigured even for this WPA network.
            Assert.Contains("<parm name=\"WIFI_STA_SSID\" value=\"Depot\" index=\"1\" />", xml);
            Assert.Contains("<parm name=\"WIFI_STA_WEP_KEY\" value=\"NotConfigured\" index=\"1\" />", xml);
            Assert.DoesNotContain("standalone", xml);
        }

        /// <summary>
        /// A target codeplug that holds no certificate list is written like one whose list is empty.
        /// </summary>
        [Fact]
        public void ATargetWithoutCertificatesIsWritten()
        {
            IBLDocument doc = NewDocument("HK2062A");
            // TELTERACertificates is left unset here.
            TELTERACodeplug target = new TELTERACodeplug { ConfigurationUuid = Guid.NewGuid() };

            PbaObject pba = Write(doc, new TELTERACodeplug(), target);

            // Only the configuration set is written, since no licence, application or firmware is
            // given.
            Assert.Equal(new[] { "Configuration" }, pba.FileSetList.Select(set => set.Name));
        }
    }
}
