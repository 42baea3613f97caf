using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.OperationsForTest;
using BL.Utility;
using Client.Commands.ConstructTest;
using Client.Commands.DocTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Security.Tests.Constraints;
using Xunit;
using Record = Pritatro.CommonCPS.Server.EntityModel.Record;

namespace Security.Tests.Commands
{
    /// <summary>
    /// The DocTest and ConstructTest commands (022) on TELTERA documents: the app-wide switches run as the commands
    /// themselves; for the others, which work on the start's document, the BL calls are made as DoAction makes them.
    /// </summary>
    public class DocTestCommandTests : IDisposable
    {
        private readonly IOperationsForBLTest operations = BLOperationsForTest_Factory.SingleInstance;

        public void Dispose()
        {
            DocumentFactorySingleTon.Factory.DisposeAllDocument();
        }

        /// <summary>
        /// A stored TELTERA configuration of one zone and two trunking systems: the first refers to the zone, the
        /// second to a zone that the configuration does not hold.
        /// </summary>
        private static Configuration ZoneReferences(string zone, string missingZone)
        {
            DBNode zones = TELTERARuleTests.Single("Zones");
            ((Record)zones.ChildNodesList[0]).UUID = zone;
            var systems = new RefSet { Name = "CommonTypeIITrunkingSystem" };
            foreach (string referred in new[] { zone, missingZone })
            {
                var record = new Record { Name = systems.Name, UUID = Guid.NewGuid().ToString() };
                record.AddChild(new DBRefField { Name = "TrkSysFeaturesZone_A9717", Value = referred, ReferSetName = "Zones" });
                systems.AddChild(record);
            }

            Configuration config = TELTERARuleTests.Stored(zones, systems);
            config.DBNode.ChildNodesList[0].ProductFamily = (int)ProductFamily.TELTERA;
            return config;
        }

        private static IRefField Zone(IBLDocument doc, int system)
        {
            return (IRefField)((INode)doc.Root.GetRecSetOfTopLevel("CommonTypeIITrunkingSystem")[system]).GetChild("TrkSysFeaturesZone_A9717");
        }

        /// <summary>
        /// CmdAddTo5/50/100/200/500/Max: each top set is filled up to the number, or to its maximum.
        /// </summary>
        [Fact]
        public void AddToFillsEachTopSetUpToTheNumber()
        {
            IBLDocument doc = operations.CreateDefaultConfiguration(ProductFamily.TELTERA, null);

            operations.DeepAddEachTopSet(doc, 5);

            Assert.All(doc.GetTopSetList(), set => Assert.Equal(Math.Min(5, set.MaxNum), set.TotalNum));
            Assert.Equal(5, doc.Root.GetRecSetOfTopLevel("Zones").TotalNum);
        }

        /// <summary>
        /// CmdAddToMaxAndDelete: records are added one by one while the set allows, then deleted back.
        /// </summary>
        [Fact]
        public void AddToMaxAndDeleteFillsTheSetAndEmptiesItAgain()
        {
            IBLDocument doc = operations.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            IRecSet zones = doc.Root.GetRecSetOfTopLevel("Zones");

            while (operations.CanAddOneRecord(zones))
            {
                operations.AddOneRecord(zones);
            }
            Assert.Equal(zones.MaxNum, zones.TotalNum);

            for (int i = zones.MaxNum; i > 0; i--)
            {
                operations.DeleteRecords(zones, new List<string> { zones[0].UUID });
            }
            Assert.Equal(0, zones.TotalNum);
        }

        /// <summary>
        /// CmdLoadDBNodeFile: a configuration's DBNode file opens, with no MVO, as an editable document.
        /// </summary>
        [Fact]
        public void LoadDBNodeFileOpensTheConfigurationOfTheFile()
        {
            string zone = Guid.NewGuid().ToString();
            string file = Path.GetFullPath("CmdLoadDBNodeFile_test.xml");
            ZoneReferences(zone, Guid.NewGuid().ToString()).DBNode.Serialize(file);

            var config = new Configuration { DBNode = DBNode.DeserializeFrom(file) };
            IBLDocument doc = OperationFactory.Instance.OpenConfiguration(config, null);

            Assert.True(doc.IsEditMode);
            Assert.Equal(zone, Zone(doc, 0).SelRecord.UUID);
        }

        /// <summary>
        /// CmdReferRecordUnLoadTest: the refer fields whose record is not in the document.
        /// </summary>
        [Fact]
        public void ReferRecordUnLoadListsTheFieldsReferringToMissingRecords()
        {
            string missing = Guid.NewGuid().ToString();
            IBLDocument doc = OperationFactory.Instance.OpenConfiguration(ZoneReferences(Guid.NewGuid().ToString(), missing), null);

            IRefField unloaded = Assert.Single(((IBLDocumentInternal)doc).GetUnloadedRecordsByReferField());
            Assert.Same(Zone(doc, 1), unloaded);
            Assert.Equal(missing, unloaded.Value);
        }

        /// <summary>
        /// CmdAvaibleReferSetCheck: each refer field of the structure is listed with its set, none lacks referable sets.
        /// </summary>
        [Fact]
        public void AvaibleReferSetCheckListsTheReferFields()
        {
            IBLDocument doc = operations.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            var checkedNodes = new List<string>();
            var missing = new List<string>();

            using (var visitor = new ReferFieldVisitor(checkedNodes, missing))
            {
                doc.Root.AcceptStructureOnly(visitor);
            }

            Assert.Equal(new[] { "CommonTypeIITrunkingSystem-TrkSysFeaturesZone_A9717" }, checkedNodes);
            Assert.Empty(missing);
        }

        /// <summary>
        /// CmdDeleteRecsetTest (after its EM radio step, which needs ASTRO): the set leaves the structure and the records.
        /// </summary>
        [Fact]
        public void DeleteRecsetRemovesTheSetFromTheDocument()
        {
            IBLDocument doc = operations.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            IRecSet recset = doc.Root.GetRecSetOfTopLevel("Zones");
            INodeSet curParentNode = (INodeSet)recset.Parent;

            try
            {
                OperationFactory.Instance.BeginConstructDocument(curParentNode.Document);
                Assert.True(curParentNode.RecSet.RemoveNodeFromStructureAndRecords(recset.Name));
            }
            finally
            {
                operations.BeginEditDocument(curParentNode.Document);
            }

            Assert.Null(doc.Root.GetRecSetOfTopLevel("Zones"));
            Assert.False(doc.Root.GetRecSetOfTopLevel("APNList") == null);
            Assert.True(doc.IsEditMode);
        }

        [Fact]
        public void DisableConstraintSetsTheLevelOfNewDocuments()
        {
            try
            {
                new CmdDisableConstraint().DoAction(null);

                IBLDocument doc = DocumentFactorySingleTon.Factory.CreateBLDocument(DocMode.Configuration, ProductFamily.TELTERA);
                Assert.Equal(ConstraintLevel.Disable, DocumentFactorySingleTon.Factory.GetConstraintLevel(doc));
            }
            finally
            {
                DocumentFactorySingleTon.Factory.SetConstraintLevelForApplicaton(ConstraintLevel.MIN_MAX);
            }
        }

        /// <summary>
        /// CmdDisableSetMVODefault: an unpacked document is edited with no MVO actions, which a document with no MVO
        /// is otherwise refused.
        /// </summary>
        [Fact]
        public void DisableSetMVODefaultEditsUnpackedDocumentsWithoutMVOActions()
        {
            IDocumentFactory factory = DocumentFactorySingleTon.Factory;
            Assert.ThrowsAny<Exception>(() => factory.BeginEditUnpackedDocument(operations.CreateDefaultConfigurationStructure(ProductFamily.TELTERA)));
            try
            {
                new CmdDisableSetMVODefault().DoAction(null);

                IBLDocument doc = operations.CreateDefaultConfigurationStructure(ProductFamily.TELTERA);
                factory.BeginEditUnpackedDocument(doc);
                Assert.True(doc.IsEditMode);
            }
            finally
            {
                factory.SetUnpackActionsForApplicaton(UnpackActions._All);
            }
        }

        /// <summary>
        /// CmdDefaultValuePerRecordSummary: a field with per-record defaults is logged with its set type and the
        /// records; the fields without any are passed by.
        /// </summary>
        [Fact]
        public void DefaultValuePerRecordSummaryLogsTheFieldsWithPerRecordDefaults()
        {
            IBLDocument doc = operations.CreateDefaultConfigurationStructure(ProductFamily.TELTERA);
            var systems = (IRecSetInternal)doc.Root.GetRecSetOfTopLevel("CommonTypeIITrunkingSystem");
            var field = (IField)((INode)systems.DefRecord).GetChild("TrkSysFeaturesZone_A9717");
            field.DefaultValuePerRecords = new List<DefaultValuePerRecordObj>
            {
                new DefaultValuePerRecordObj { TopRecordNumber = 1, DefaultValues = new Dictionary<int, string> { { 2, "x" } } }
            };
            MemoryErrorLog.Instance.RetrieveErrorMessage();

            using (var visitor = new CmdDefaultValuePerRecordSummary.GetDefaultValuePerRecordSummaryVisitor())
            {
                doc.Root.AcceptStructureOnly(visitor);
            }

            string logged = MemoryErrorLog.Instance.RetrieveErrorMessage();
            Assert.Contains("Constructor_Logger: ParentSetType=" + RelationShipType.Containment + ",DefaultPerRecordsNumber(TopRecordNum-EmbeddedRecordNum)=1-2,,FieldFullName=" + field.FullName, logged);
            Assert.Single(logged.Split('\n').Where(l => l.Contains("Constructor_Logger")));
        }
    }
}
