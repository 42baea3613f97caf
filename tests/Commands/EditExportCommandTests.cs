/*
 * Runs the edit and export paths of the menu commands against a default TELTERA configuration that
 * each test instance builds for itself. Records are added through the shared test operations
 * object. The tests then check undo and redo, copy and move, field search and the dependency
 * report, the set structure tables, and the XML and DBNode exports. Dispose clears the document
 * factory after each test so that no document carries over into the next one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.OperationsForTest;
using Client.Commands;
using Client.Commands.BEdit;
using Client.Commands.CExport;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Security.Tests.Constructor;
using Xunit;

namespace Security.Tests.Commands
{
    /// <summary>
    /// The BEdit and CExport menu commands (022) on a TELTERA configuration made as CmdNewConfiguration makes it. The
    /// commands read the host's selection and show WPF windows, so each test calls what DoAction calls, with the
    /// arguments it passes.
    /// </summary>
    public class EditExportCommandTests : IDisposable
    {
        private static readonly IOperationsForBLTest F = BLOperationsForTest_Factory.SingleInstance;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from its own fresh
        /// default configuration.
        /// </summary>
        private readonly IBLDocument doc = F.CreateDefaultConfiguration(ProductFamily.TELTERA, null);

        public void Dispose()
        {
            // Releases every document the factory singleton holds, this test's included, once each
            // test ends.
            DocumentFactorySingleTon.Factory.DisposeAllDocument();
        }

        /// <summary>
        /// CmdAddOneRecord with no type chosen (a set that is not weakly typed).
        /// </summary>
        private IRecord AddOneRecord(IRecSet set)
        {
            // The document is flagged modified before the record goes in. The single input pair is
            // a default one, with a null key and a null value, so no field value is supplied.
            set.Document.SetModifyFlag();
            return F.AddOneRecordWithInputData(set, new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>() });
        }

        [Fact]
        public void AddedNetworksAreUndoneAllAndRedone()
        {
            IRecSet networks = LoaderTests.Networks(doc);
            IRecord added = AddOneRecord(networks);
            // Grows the set to its count plus ten: the one record added above plus ten more gives
            // 11.
            F.DeepAddMulRecords(networks, networks.TotalNum + 10);
            Assert.Equal(11, networks.TotalNum);

            // Undoing everything takes out both additions and still leaves them available to redo.
            doc.UndoAllOperations();
            Assert.Equal(0, networks.TotalNum);
            Assert.True(doc.CanRedo());

            // One Redo brings back all 11 records, and the first is the same object that was added
            // rather than a new one.
            doc.Redo();
            Assert.Equal(11, networks.TotalNum);
            Assert.Same(added, networks[0]);
            doc.Undo();
            Assert.Equal(0, networks.TotalNum);
        }

        [Fact]
        public void CopiedZoneIsAppendedAndMovedUp()
        {
            IRecSet zones = doc.Root.GetRecSetOfTopLevel("Zones");
            IRecord zone = AddOneRecord(zones);
            Assert.True(F.CanMakeCopyAndAppendSet(zone, true));

            // The copy goes to the end of the set, at index 1 here, and gets its own UUID.
            F.MakeCopyNonShareableTopSetAndEmbeddedSet(zone, true);
            IRecord copy = zones[1];
            Assert.NotEqual(zone.UUID, copy.UUID);

            // Moving by -1 shifts the copy one place up, from 1 to 0, which pushes the original
            // down to 1.
            copy.RecSet.MoveRecord(copy.RecNum, -1);
            Assert.Same(copy, zones[0]);
            Assert.Equal(1, zone.RecNum);
        }

        [Fact]
        public void FoundFieldAndItsDependencyAreReported()
        {
            IRecSet networks = LoaderTests.Networks(doc);
            IRecord network = AddOneRecord(networks);

            // The search text is only part of the field name, and only the new network's SSID
            // field matches it.
            Assert.Same(network.GetField<IStrField>("TELTERAWiFiSSID"), Assert.Single(F.FindFields(doc, "SSID")));

            string report = new DepRelationshipUtil().DoAction(doc, networks);
            Assert.Contains("<Field UIName=\"Password\" name=\"" + network.FullName + "/TELTERAWiFiPassword\" >", report);
            // The encryption field must appear after the "<internal>" marker. If the marker were
            // absent, IndexOf would return -1 and Substring would throw, failing the test.
            Assert.Contains("name=\"" + network.FullName + "/TELTERAWiFiEncryption\"", report.Substring(report.IndexOf("<internal>", StringComparison.Ordinal)));
        }

        /// <summary>
        /// CmdTopSetChecking: each set's path, and the constraints and split logic of its sets.
        /// </summary>
        [Fact]
        public void TopSetsConstraintsAreRetrievedPerSet()
        {
            IDictionary<string, string> structure = F.GetSetFulStructure(PACType.TELTERA);
            Assert.Equal("WiFiList/Wifi", structure["Wifi"]);
            Assert.Equal("CommonTypeIIFixedNetworkEquipment/CommonTypeIIFNETalkgroup", structure["CommonTypeIIFNETalkgroup"]);

            Assert.NotEmpty(F.RetrievePerSetDepMethodInfo(PACType.TELTERA, "CommonTypeIIFNETalkgroup"));
            Assert.NotEmpty(F.RetrieveSplitLogicData(PACType.TELTERA, "CommonTypeIIFNETalkgroup"));
        }

        /// <summary>
        /// CmdExportObxXmlData writes one file a table, and the refer relationship, into TTop in the working folder.
        /// </summary>
        [Fact]
        public void ObfuscatedExportWritesEachTableIntoTheWorkingFolder()
        {
            AddOneRecord(LoaderTests.Networks(doc));
            // The folder lies under the current directory and is deleted first, so files left by
            // an earlier run cannot satisfy the checks.
            string folder = Path.GetFullPath("TTop");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            // The visitor type is not public, so it is looked up by name and created through its
            // non-public constructor.
            Visitor visitor = (Visitor)Activator.CreateInstance(typeof(CmdExportObxXmlData).Assembly.GetType("Client.Commands.CExport.ExportDatab2XmlFileVisitor"), true);

            doc.Root.Accept(visitor);
            // The refer relationship file comes from this separate call, made after the visitor
            // has walked the document.
            visitor.GetType().GetMethod("WriteReferSummary").Invoke(visitor, null);

            XmlDocument wiFiList = new XmlDocument();
            wiFiList.Load(Path.Combine(folder, ObsXmLUtility.ConvertSetName("WiFiList")));
            // The Wifi table sits inside a record of the WiFiList table, and both file and table
            // names go through ConvertSetName.
            Assert.Equal(ObsXmLUtility.ConvertSetName("Wifi"), ((XmlElement)wiFiList.SelectSingleNode("/Table/Record/Table")).GetAttribute("name"));
            Assert.True(File.Exists(Path.Combine(folder, "ReferRelationship")));
        }

        /// <summary>
        /// CmdExportDBNode and CmdExportBLDoc2SummaryXML: the document's configuration, and its records with their key
        /// fields only (TELTERA's have none), as XML files.
        /// </summary>
        [Fact]
        public void DocumentIsExportedAsDBNodeAndSummaryXml()
        {
            IRecord network = AddOneRecord(LoaderTests.Networks(doc));
            network.GetField<IStrField>("TELTERAWiFiSSID").Value = "Depot";

            string dbNodeFile = Path.GetFullPath("EditExportCommandTests_dbnode.xml");
            ((IConstructorOperations)OperationFactory.Instance).ExportDBNodeFromDocument(doc).Serialize(dbNodeFile);
            DBNode stored = DBNode.DeserializeFrom(dbNodeFile);
            // The path runs from the root's first child to its WiFiList node, then to that node's
            // first child and its Wifi node, whose single child is the record.
            DBNode wifi = stored.ChildNodesList[0].GetChild("WiFiList").ChildNodesList[0].GetChild("Wifi");
            Assert.Equal("Depot", ((DBField)wifi.ChildNodesList.Single().GetChild("TELTERAWiFiSSID")).Value);

            string summaryFile = Path.GetFullPath("EditExportCommandTests_summary.xml");
            ExportBLDoc2SummaryXMLVisitor visitor = new ExportBLDoc2SummaryXMLVisitor();
            doc.Root.Accept(visitor);
            visitor.ToXML(summaryFile);
            XmlDocument summary = new XmlDocument();
            summary.Load(summaryFile);
            // The record appears as a Node with Index 0 under Wifi. No Field element appears
            // anywhere, since TELTERA records have no key fields.
            Assert.NotNull(summary.SelectSingleNode("//Node[@name='WiFiList']/Node/Node[@name='Wifi']/Node[@Index='0']"));
            Assert.Null(summary.SelectSingleNode("//Field"));
        }
    }
}
