/*
 * Runs the test tool's export, .dbn decrypt and cruncher-listing steps on files written to the
 * working directory, skipping the file dialogs. Each step is a non-public command method reached
 * through Invoke with the arguments DoAction would pass. Results are checked by reading the output
 * back: deserializing the XML, reloading the DBNode from a file, or reading the emptied cruncher
 * copy. Invoke finds only non-public instance methods, so a step that is renamed, made public or
 * overloaded fails at lookup.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Client.Commands.AFile;
using BL.MapOfSyncProperties;
using BL.RadioDataHandler.Factory;
using BL.RadioDataHandler.Interface;
using Client.Commands.CExport;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.CommonContract;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Xunit;

namespace Security.Tests.Commands
{
    /// <summary>
    /// The test tool's menu commands that need neither the start nor a WPF window (022), run on files the tests make.
    /// Their file dialogs are passed by: the steps after them are called as DoAction calls them.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// DoAction exports the PAC1000, PAC2020, ADP and DOS sync maps, whose handlers ship with other parts; the
        /// export step is run here on the one PAC whose sync map handler is built (TELTERA).
        /// </summary>
        [Fact]
        public void ExportSyncTypesDescription_WritesThePacsSyncTypes()
        {
            string path = Path.GetFullPath(PACType.TELTERA + "_EmptySyncMapXML.xml");
            // Delete first so the assertions read what this run writes, not an earlier run's file.
            File.Delete(path);
            ISyncMapHandler handler = RadioDataHandlerFactory.CreateSyncMapHandler(PACType.TELTERA);

            Invoke(new CmdExportSyncTypesDescription(), "CreateEmptySyncMapXML", null, PACType.TELTERA, handler);

            SyncTypesDescription expected = ((BaseSyncMapHandler)handler).syncTypesDescription;
            // Index 1: the root element is expected on the file's second line, after the first
            // line the command writes.
            Assert.StartsWith("<SyncTypesDescription", File.ReadAllLines(path)[1]);
            SyncTypesDescription written = (SyncTypesDescription)Serializer.Deserialize_DataContract_FromXML(File.ReadAllText(path), typeof(SyncTypesDescription));
            // Only the mandatory types and the field map's keys are compared, not each field
            // item's contents.
            Assert.Equal(expected.Types_IfMandatory, written.Types_IfMandatory);
            Assert.Equal(expected.TypesFieldsItems.Keys, written.TypesFieldsItems.Keys);
        }

        [Fact]
        public void DecryptDBN_GivesBackTheConfigurationsDBNode()
        {
            APXConfiguration configuration = new APXConfiguration { Name = "Test", DBNode = new DBNode("Configs") };
            configuration.DBNode.AddChild(new DBNode("Radios"));
            string dbnFile = Path.GetFullPath("CmdDecryptDBN_test.dbn");
            File.WriteAllBytes(dbnFile, MakeDbn(configuration));

            CmdDecryptDBN command = new CmdDecryptDBN();
            // typeArgument is null because DecryptBinaryFile is not generic; the bytes it returns
            // must load as XML.
            byte[] data = (byte[])Invoke(command, "DecryptBinaryFile", null, dbnFile);
            XmlDocument decrypted = new XmlDocument();
            using (MemoryStream stream = new MemoryStream(data))
            {
                decrypted.Load(stream);
            }
            // The first child must be the root named after APXConfiguration, so the decrypted
            // bytes must begin with the XML, with the 10-byte "Ver" header already removed.
            Assert.Equal(typeof(APXConfiguration).Name, decrypted.ChildNodes[0].Name);

            // The generic step is closed over APXConfiguration, the type MakeDbn serialized, and
            // the result is read through its base type.
            Configuration read = (Configuration)Invoke(command, "DeserlizedFromByte", typeof(APXConfiguration), data);
            string xmlFile = Path.GetFullPath("CmdDecryptDBN_test.xml");
            // The DBNode is written to a file and read back, so the check covers its file round
            // trip as well as the decryption.
            read.DBNode.Serialize(xmlFile);

            DBNode node = DBNode.DeserializeFrom(xmlFile);
            Assert.Equal("Configs", node.Name);
            Assert.Equal("Radios", Assert.Single(node.ChildNodesList).Name);
        }

        [Fact]
        public void Crucher2XML_ListsTheJobsRowsAndEmptiesTheCruncher()
        {
            CruncherData cruncherData = new CruncherData
            {
                Codeplug = new APXCodeplug { CFS = "<CFS />", ExtendedFields = "<SecurityFields />", DeviceInfoFields = "<DeviceInfo />" },
                Configuration = new Configuration { Name = "Test" }
            };
            string cruncherFile = Path.GetFullPath("CmdCrucher2XML_test.cruncher");

            // The command writes cruncherFile + ".xml" and cruncherFile + ".empty.cruncher", and
            // both are read below.
            Invoke(new CmdCrucher2XML(), "cruncherData__Serialize2", null, cruncherData, cruncherFile, false);

            XmlDocument written = new XmlDocument();
            written.Load(cruncherFile + ".xml");
            XmlNodeList rows = written.DocumentElement.ChildNodes;
            // The three codeplug string fields come out as their own elements, in this order,
            // ahead of the codeplug and configuration rows.
            Assert.Equal(new[] { "CFS", "SecurityFields", "DeviceInfo", "APXCodeplug", "Configuration" }, rows.Cast<XmlNode>().Select(n => n.LocalName));
            // rows[2] is the DeviceInfo element, which carries an attribute naming the property it
            // came from.
            Assert.Equal("true", ((XmlElement)rows[2]).GetAttribute("DeviceInfoFields"));
            CruncherData empty = ObjectSeralizeUtility.DeserializeFromFile<CruncherData>(cruncherFile + ".empty.cruncher");
            Assert.Null(empty.Codeplug);
            Assert.Null(empty.Configuration);
        }

        /// <summary>
        /// A .dbn file: a copyright header, then the DES-ciphered "Ver" header and the configuration's DataContract XML.
        /// </summary>
        private static byte[] MakeDbn(Configuration configuration)
        {
            byte[] xml;
            using (MemoryStream stream = new MemoryStream())
            {
                new DataContractSerializer(configuration.GetType()).WriteObject(stream, configuration);
                xml = stream.ToArray();
            }
            byte[] plain = new byte[10 + xml.Length];
            Encoding.ASCII.GetBytes("Ver1.0.0.0").CopyTo(plain, 0);
            xml.CopyTo(plain, 10);

            using (MemoryStream output = new MemoryStream())
            {
                // The null-terminated header is written unencrypted, before the cipher stream
                // starts.
                byte[] header = Encoding.ASCII.GetBytes("Copyright test\0");
                output.Write(header, 0, header.Length);
                // DES needs an 8-byte key and IV, and each string gives 8 ASCII bytes; the
                // provider's defaults, CBC mode with PKCS7 padding, apply.
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes("NOWISTHE"), IV = Encoding.ASCII.GetBytes("WINTEROF") })
                using (CryptoStream crypto = new CryptoStream(output, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    crypto.Write(plain, 0, plain.Length);
                    // Without FlushFinalBlock the last padded block would not reach output before
                    // ToArray.
                    crypto.FlushFinalBlock();
                    return output.ToArray();
                }
            }
        }

        /// <summary>
        /// Non-generic steps are called with a null typeArgument; any exception the step throws
        /// comes back wrapped in a TargetInvocationException.
        /// </summary>
        internal static object Invoke(object target, string name, Type typeArgument, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (typeArgument != null)
            {
                method = method.MakeGenericMethod(typeArgument);
            }
            return method.Invoke(target, args);
        }
    }
}
