using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BL.Core.Interface;
using BL.Core.Service;
using Client.Commands.AFile;
using CommonUtility;
using Pritatro.Common.CommonLib;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RadioFeatures.TestTool;
using Security.Tests.Constructor;
using Xunit;

namespace Security.Tests.Commands
{
    /// <summary>
    /// CmdCommandlineTest's job (022 CompileTest): the command line runner (047 CommandLine) runs a cruncher job on
    /// a cruncher file, as the command does after its job and file dialogs, against the stand-in radio.
    /// </summary>
    public class CommandlineCommandTests : IDisposable
    {
        public void Dispose()
        {
            DocumentFactorySingleTon.Factory.DisposeAllDocument();
        }

        /// <summary>
        /// A cruncher file of a TELTERA job: the mock radio's rows (its codeplug of R02.00.00, for a configuration)
        /// and a configuration with two Wi-Fi networks.
        /// </summary>
        private static string CruncherFile(string name)
        {
            KeyValuePair<Radio, Codeplug> radio = MockData.GetMockEMRadioCodeplug(ProductFamily.TELTERA, null);
            TELTERACodeplug codeplug = (TELTERACodeplug)radio.Value;
            codeplug.CodeplugVersion = "R02.00.00";
            codeplug.ConfigurationUuid = Guid.NewGuid();
            codeplug.TELTERACertificates = new List<TELTERACertificate>();
            CruncherData job = new CruncherData
            {
                Radio = radio.Key,
                Codeplug = codeplug,
                Configuration = StoredConfiguration.WithNetworks(new[] { "Home", "ID_TELTERAWifiEncryption_Lov_WEP" }, new[] { "Office", "ID_TELTERAWifiEncryption_Lov_NONE" })
            };
            string path = Path.GetFullPath(name);
            ObjectSeralizeUtility.SerializeToFile(path, job);
            return path;
        }

        private static void Do(JType job, string path)
        {
            new CommandLine(string.Empty, 100, null).Do(new CruncherWorkObject { cmdType = job, filePath = path }, false);
        }

        /// <summary>
        /// Write, then Read: the read job's result (arvFile) opens as CmdOpenCruncherdata opens it, to the networks.
        /// </summary>
        [Fact]
        public void CommandlineTest_WriteThenReadGivesBackTheConfigurationsNetworks()
        {
            string path = CruncherFile("CmdCommandlineTest.cruncher");

            Do(JType.Write, path);
            Do(JType.Read, path);

            CruncherData cruncherData = ObjectSeralizeUtility.DataContract_DeserializeFromFile<CruncherData>(path);
            List<byte[]> data = CombineTool.Decode(cruncherData.arvFile);
            DeviceInfo deviceInfo = (DeviceInfo)CombineTool.ByteArrayToObject(data[1]);
            IBLDocument doc = CmdOpenCruncherdata.OpenPBA(PbaObject.DeserializeFromBytes(data[0], false), ProductFamilyConverter.FromCCCProductFamily(deviceInfo.Family));
            Assert.Equal(new[] { "Home", "Office" }, LoaderTests.Networks(doc).Select(r => ((IStrField)LoaderTests.Field(r, "TELTERAWiFiSSID")).Value));
        }

        /// <summary>
        /// Create needs no radio: the job's PBA file, with the device info the TELTERA CMDBLL logic makes for it, as
        /// CmdCrucher2XML lists it.
        /// </summary>
        [Fact]
        public void CommandlineTest_CreateMakesTheJobsPbaFile()
        {
            string path = CruncherFile("CmdCommandlineTest_create.cruncher");

            Do(JType.Create, path);

            CommandTests.Invoke(new CmdCrucher2XML(), "cruncherData__Serialize2", null, ObjectSeralizeUtility.DeserializeFromFile<CruncherData>(path), path, false);
            XmlDocument written = new XmlDocument();
            written.Load(path + ".xml");
            XmlElement deviceInfo = (XmlElement)written.DocumentElement.FirstChild;
            Assert.Equal("TELTERADeviceInfo", deviceInfo.LocalName);
            Assert.Equal("R02.00.00", deviceInfo["CodeplugVersion"].InnerText);
            Assert.Equal("PbaObject", written.DocumentElement.ChildNodes[1].LocalName);
        }
    }
}
