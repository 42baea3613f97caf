using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using BL.Core;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.Operations.Interfaces;
using BL.OperationsForTest;
using BL.OperationsForTest.Interfaces;
using Client.Commands.AFile;
using Client.Commands.CompileTest;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;

namespace Security.Tests.Commands
{
    /// <summary>
    /// The test tool's compile commands (022) on TELTERA documents: a mock default document compiled, the default,
    /// PBA and MVO round-trip compares. Where a command's DoAction names a WPF window (it does not load under
    /// Mono), its steps are called as DoAction calls them.
    /// </summary>
    public class CompileCommandTests
    {
        private const string Version = "R02.00.00";

        /// <summary>
        /// The model that the mock MVO takes: the first of the TELTERA catalogue.
        /// </summary>
        private const string MockModel = "HK2061A";

        private static ICompileOperation Compiler
        {
            get { return (ICompileOperation)BLOperationsForTest_Factory.SingleInstance; }
        }

        [Fact]
        public void ModifyMVOCompare_CompilesTheMockDefaultDocumentOfAVersion()
        {
            IBLDocument modified = null;
            PbaObject packed = null;

            new CmdCompileModifyMVOCompare(ProductFamily.TELTERA, Version, doc => modified = doc, pba => packed = pba).DoAction(null);

            Assert.True(modified.IsCurConfiguationWiMVO);
            Assert.Equal(MockModel, ModelNumberOf(packed));
        }

        /// <summary>
        /// CmdCompile2PBA on a new configuration: the clone gets a test radio of the mock MVO, then the PBA file.
        /// </summary>
        [Fact]
        public void Compile2PBA_AttachesATestRadioAndWritesThePba()
        {
            IBLDocument current = BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            IBLDocument doc = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).CloneDocument(current);
            Assert.Null(((INodePath)doc.Root).GetNode("Radios"));
            doc = CmdOpenPBA.AttachTestRadio2Configuration(doc);
            doc.CodeplugVersion = Version;
            string path = Path.GetFullPath("CmdCompile2PBA_test.pba");
            File.Delete(path);

            new CmdCompile2PBA().Compile(doc, path);

            Assert.Equal(MockModel, ModelNumberOf(PbaObject.DeserializeFrom(path)));
        }

        /// <summary>
        /// The path of CmdCompileDefaultCompareTest's API constructor and DoAction(false): the default document is
        /// backed up, its MVO read, compiled, opened again, and the second round finds no difference.
        /// </summary>
        [Fact]
        public void DefaultCompareTest_RoundTripsTheMockDefaultDocument()
        {
            DocumentFactorySingleTon.Factory.DisposeAllDocument();
            IBLDocument doc1 = CmdOpenPBA.CreateFullDocument(ProductFamily.TELTERA, new BLVersion(Version));
            doc1.CodeplugVersion = Version;
            DocumentBackUpResult backUp = DocumentFactorySingleTon.Factory.DoBackUpDocument(doc1);
            MVOEntry mvo = MVOProvider.SingleInstance.GetMVOEntryFromBLDocument(doc1);
            IBLDocument doc2 = CmdOpenPBA.OpenPBA(Compiler.Compile(doc1, true), ProductFamily.TELTERA);
            DocumentFactorySingleTon.Factory.CmpDocumentWithBackDataForCompile(doc2, backUp, CompareProperties());

            DocumentBackUpResult backUp2 = DocumentFactorySingleTon.Factory.DoBackUpDocument(doc2);
            IBLDocument doc3 = CmdOpenPBA.OpenPBA(Compiler.Compile(doc2, true), ProductFamily.TELTERA);

            Assert.Equal(MockModel, mvo.ModelNumber);
            Assert.Empty(DocumentFactorySingleTon.Factory.CmpDocumentWithBackDataForCompile(doc3, backUp2, CompareProperties()));
        }

        /// <summary>
        /// CmdCompileCompareTestOnPBA as its auto test runs it: the PBA is opened (its structure checked against
        /// the structure of its MVO), compiled again and compared as XML and as decoded packets.
        /// </summary>
        [Fact]
        public void CompareTestOnPBA_FindsNoDifferenceInACompiledPba()
        {
            string path = CompiledPba(MockModel);
            var command = new CmdCompileCompareTestOnPBA(path, true, ProductFamily.TELTERA, true);

            IBLDocument unpacked = (IBLDocument)Invoke(command, "PrepareCompareSource");
            Invoke(command, "PrepareCompareTarget");

            Assert.Equal(Version, unpacked.CodeplugVersion);
            Assert.Equal(string.Empty, command.strInvalidFieldResult);
            Assert.Empty(command.CompareResultlist);
            Assert.Empty(command.CompareDecryptResultList);
        }

        /// <summary>
        /// A file that is not a PBA reads as no PBA, the branch where CmdConvertPBA2XML and
        /// CmdCompileCompareTestOnPBA report "Deserialize PBA failed.".
        /// </summary>
        [Fact]
        public void AFileThatIsNotAPbaReadsAsNoPba()
        {
            string path = Path.GetFullPath("not-a-codeplug.pba");
            File.WriteAllText(path, "not a codeplug");

            Assert.Null(CmdOpenPBA.GetXpbaData(path, ProductFamily.TELTERA).Value);
        }

        /// <summary>
        /// CmdCompileDefaultMVOCompareTest's steps: the MVO read from the opened PBA gives a default document whose
        /// PBA is the same as the file's (the command compares the two XMLs).
        /// </summary>
        [Fact]
        public void DefaultMVOCompareTest_RecompilesThePbaFromItsMVO()
        {
            string path = CompiledPba("HK2062A");
            PbaObject pba = CmdOpenPBA.GetXpbaData(path, ProductFamily.TELTERA).Value;
            string source = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).ConvertPBA2XML(pba, ProductFamily.TELTERA);

            MVOEntry mvo = MVOProvider.SingleInstance.GetMVOEntryFromBLDocument(CmdOpenPBA.OpenPBA(path, ProductFamily.TELTERA));
            IBLDocument doc2 = CmdOpenPBA.CreateFullDocumentWithMVO(ProductFamily.TELTERA, mvo);
            string target = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).ConvertPBA2XML(Compiler.Compile(doc2, true), ProductFamily.TELTERA);

            Assert.Equal("HK2062A", mvo.ModelNumber);
            Assert.Equal(source, target);
        }

        /// <summary>
        /// A PBA file compiled from the full default document of a model.
        /// </summary>
        private static string CompiledPba(string model)
        {
            var mvo = new MVOEntry { Productfamily = ProductFamily.TELTERA, ModelNumber = model, Version = new BLVersion(Version), Options = new List<HOption>() };
            string path = Path.GetFullPath("CompileCommandTests_" + model + ".pba");
            Compiler.Compile(CmdOpenPBA.CreateFullDocumentWithMVO(ProductFamily.TELTERA, mvo), true).Serialize(path);
            return path;
        }

        private static string ModelNumberOf(PbaObject pba)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(BLOperationsForTest_Factory.SingleInstance.ConvertPBA2XML(pba, ProductFamily.TELTERA));
            return ((XmlElement)xml.SelectSingleNode("//FIELD[@Name='RadInfoGeneralModelNumber_A8539']")).GetAttribute("Value");
        }

        /// <summary>
        /// The properties that CmdCompileDefaultCompareTest compares.
        /// </summary>
        private static Dictionary<string, List<string>> CompareProperties()
        {
            return new Dictionary<string, List<string>>
            {
                { typeof(IRefField).AssemblyQualifiedName, new List<string> { "AbsIndex" } },
                { typeof(IRecSet).AssemblyQualifiedName, new List<string> { "TotalNum" } },
            };
        }

        private static object Invoke(object target, string name)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
        }

        /// <summary>
        /// CmdCompileAutoTest.OutputDiff on a decimal field whose old value is empty: the parse fails, and the
        /// listener it added to Trace (its writer then closed) is removed again.
        /// </summary>
        [Fact]
        public void AutoTestOutputDiff_RemovesItsTraceListenerWhenADecimalFailsToParse()
        {
            int listeners = Trace.Listeners.Count;
            var diff = new CompareResult
            {
                Node = new BLDecimalField(),
                OldValues = new Dictionary<string, object> { { "StrValue", "" } },
                NewValues = new Dictionary<string, object> { { "StrValue", "1.5" } }
            };

            Assert.Throws<FormatException>(() => CmdCompileAutoTest.OutputDiff(Path.GetFullPath("CmdCompileAutoTest_diff.txt"), true, new List<CompareResult> { diff }, "header"));

            Assert.Equal(listeners, Trace.Listeners.Count);
        }

        /// <summary>
        /// CmdCompileCompareTestOnPBA.ConvertPBA, run on both PBAs of every compare, leaves no temporary file behind.
        /// </summary>
        [Fact]
        public void CompareTestOnPBA_ConvertPBALeavesNoTemporaryFile()
        {
            PbaObject pba = PbaObject.DeserializeFrom(CompiledPba(MockModel));
            string[] before = Directory.GetFiles(Path.GetTempPath(), "*.tmp");

            XmlDocument converted = CmdCompileCompareTestOnPBA.ConvertPBA(pba);

            Assert.Equal("PbaObject", converted.DocumentElement.Name);
            Assert.DoesNotContain(Directory.GetFiles(Path.GetTempPath(), "*.tmp").Except(before), f => File.Exists(f) && File.ReadAllText(f).Contains("<PbaObject"));
        }
    }
}
