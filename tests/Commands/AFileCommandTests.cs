/*
 * Makes the BL calls that the test tool's file, MVO, recording and constraint-test commands make,
 * on TELTERA documents created through the IOperationsForBLTest facade F. Most tests start from a
 * default configuration, call BeginEditDocument and add Wifi records through LoaderTests.Networks.
 * Some write files into the working directory and read them back: TELTERA_Configuration.xml, a
 * .pba file, the ConstraintTestCases folder and a .cruncher file. Two command internals are called
 * directly: CmdOpenPBA.OpenPBA, and CmdCrucher2XML's private serializer through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ASTRO.RadioFeatures.TestCaseHelper;
using BL.Compile.Interface;
using BL.Compile.Service;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.Operations.Interfaces;
using BL.OperationsForTest;
using Client.Commands.AFile;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RadioFeatures.TestTool;
using RadioFeatures.TestTool.UIControls;
using Security.Tests.Constructor;
using Xunit;

namespace Security.Tests.Commands
{
    /// <summary>
    /// The BL calls of the test tool's file, MVO and recording commands (022 AFile, ConstraintTest), made as the
    /// commands make them on the host's document, for TELTERA (the product line with metadata here). The commands
    /// themselves need the start (PureUIControllerSingleTon) or a WPF window, which do not load under Mono.
    /// </summary>
    public class AFileCommandTests : IDisposable
    {
        /// <summary>
        /// One facade object is shared by every test and is also used through casts to
        /// ISaveOperaton and ICompileOperation.
        /// </summary>
        private static readonly IOperationsForBLTest F = BLOperationsForTest_Factory.SingleInstance;

        public void Dispose()
        {
            // xUnit disposes the class instance after each test, so all documents the factory
            // holds are disposed before the next test starts.
            DocumentFactorySingleTon.Factory.DisposeAllDocument();
        }

        /// <summary>
        /// CmdNewMockRadio: the mock radio of the first MVO the catalogue offers, loaded into a new configuration.
        /// </summary>
        private static IBLDocument MockRadioDocument()
        {
            KeyValuePair<Radio, Codeplug> radio = MockData.GetMockEMRadioCodeplug(ProductFamily.TELTERA, null);
            IBLDocument doc = F.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            F.LoadRadioIntoDocument(doc, radio);
            return doc;
        }

        [Fact]
        public void SaveBack_WritesTheConfigurationToTheLocalFileAndCleansTheDocument()
        {
            IBLDocument doc = F.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            // Editing is begun before the two networks are appended, and CanSaveDoc then reports
            // them as a change to save.
            F.BeginEditDocument(doc);
            LoaderTests.Networks(doc).AppendRecordsWiChildSet(2);
            Assert.True(((ISaveOperaton)F).CanSaveDoc(PACType.TELTERA, doc));

            // The configuration is written to TELTERA_Configuration.xml in the working directory,
            // the file loaded below.
            F.SaveDocToLocalXmlFile(PACType.TELTERA, doc);

            Assert.False(doc.IsDocumentDirty(false));
            XmlDocument saved = new XmlDocument();
            saved.Load("TELTERA_Configuration.xml");
            // This XPath selects the children of the ChildNodesList under any element whose Name
            // is Wifi. The two appended networks give a count of 2.
            Assert.Equal(2, saved.SelectNodes("//*[@Name='Wifi']/ChildNodesList/*").Count);
        }

        [Fact]
        public void NewMockRadio_LoadsTheRadioWithItsMVOIntoTheConfiguration()
        {
            IBLDocument doc = MockRadioDocument();

            // The radio is placed under Radios, and the MVO under the first config's
            // VirtualRadioModel and VirtualRadioOptions sets.
            Assert.NotNull(doc.Root.GetNode("/Radios[0]"));
            Assert.NotNull(doc.Root.GetNode("/Configs[0]/VirtualRadioModel[0]"));
            Assert.NotNull(doc.Root.GetNode("/Configs[0]/VirtualRadioOptions[0]"));
            Assert.True(doc.IsCurConfiguationWiMVO);
        }

        [Fact]
        public void SpellCheck_PassesTheMockRadiosConfiguration()
        {
            IBLDocument doc = MockRadioDocument();
            Assert.NotNull(doc.RadioSet);

            // The cast gives the null a type, which picks the SpellCheck overload that takes an
            // MVOEntry.
            SpellCheckResult result = ((ICompileOperation)F).SpellCheck(doc, (MVOEntry)null);

            Assert.True(result.Passed);
        }

        [Fact]
        public void MinimumOptionTest_ListsNoMinimumOptionsForTELTERARecords()
        {
            IBLDocument doc = F.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            F.BeginEditDocument(doc);
            LoaderTests.Networks(doc).AppendRecordsWiChildSet(1);

            // The change log holds the one appended network. Its records are mapped to their
            // minimum options, and TELTERA records give none.
            Dictionary<IRecord, OptionsCollection> options = MVOProvider.SingleInstance.EvalutationMinimumOptionPerRecord(PACType.TELTERA, doc.GetDocChangedLog());

            Assert.Empty(options);
        }

        /// <summary>
        /// MVOSelectionViewModel builds the MVO with the host's region; SubMVOSelected copies it through
        /// SerializerUtility and applies it to the document.
        /// </summary>
        [Fact]
        public void MVOSelected_AppliesTheChosenModelToTheConfiguration()
        {
            MVOEntry selected = new MVOEntry
            {
                ModelNumber = "HK2062A",
                Version = new BLVersion("R02.00.00"),
                ProductIdentifier = "TELTERA",
                Productfamily = ProductFamily.TELTERA,
                Options = new List<HOption>(),
                Region = default(RegionName)
            };
            // The entry is serialized and deserialized as SubMVOSelected does, so the MVO applied
            // is a copy, not the object built above.
            MVOEntry copy = (MVOEntry)SerializerUtility.Deserialize(SerializerUtility.Serialize(selected));
            IBLDocument doc = F.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            // A default configuration starts without an MVO, so the flag checked after
            // ApplyMVO2Configuration is set by the apply.
            Assert.False(doc.IsCurConfiguationWiMVO);

            IBLDocument applied = F.ApplyMVO2Configuration(doc, copy);

            Assert.True(applied.IsCurConfiguationWiMVO);
            // The chosen model number appears in the first VirtualRadioModel record's
            // RadInfoGeneralModelNumber_A8539 field.
            Assert.Equal("HK2062A", applied.Root.GetRecSetOfTopLevel("VirtualRadioModel")[0].GetField<IStrField>("RadInfoGeneralModelNumber_A8539").Value);
        }

        [Fact]
        public void OpenPBA_OpensAPbaFileAsTheConfigurationItWasCompiledFrom()
        {
            MVOEntry mvo = new MVOEntry { Productfamily = ProductFamily.TELTERA, ModelNumber = "HK2062A", Version = new BLVersion("R02.00.00"), Options = new List<HOption>() };
            // The document is built with the TELTERA loader from this MVO. Its version, R02.00.00,
            // is what the reopened document's CodeplugVersion is checked against.
            IBLDocument doc = BLLoaderFactory.Instance(PACType.TELTERA).GenerateDefaultConfiguration(ProductFamily.TELTERA, mvo, false);
            LoaderTests.Networks(doc).AppendRecordsWiChildSet(1);
            DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
            LoaderTests.Networks(doc)[0].GetField<IStrField>("TELTERAWiFiSSID").Value = "Depot";
            string path = Path.GetFullPath("CmdOpenPBA_test.pba");
            // Compiling gives the PBA object, which is written to the file that OpenPBA reads
            // back.
            CompileServiceSingleton.Instance.Compile(doc).Serialize(path);

            IBLDocument opened = CmdOpenPBA.OpenPBA(path, ProductFamily.TELTERA);

            Assert.Equal("R02.00.00", opened.CodeplugVersion);
            // Single: the one appended network comes back from the PBA with its SSID, Depot.
            Assert.Equal("Depot", Assert.Single(LoaderTests.Networks(opened)).GetField<IStrField>("TELTERAWiFiSSID").Value);
        }

        /// <summary>
        /// CmdStartRecording: the document logs the user's input and RecordingLog keeps the steps as a case's lines.
        /// </summary>
        [Fact]
        public void StartRecording_KeepsTheStepsOfTheUsersEdits()
        {
            IBLDocument doc = F.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            F.BeginEditDocument(doc);
            // User-input logging is switched on and recording is started before the edit, so
            // AddOneRecord is logged. The finally block ends the recording even if the assertion
            // fails.
            doc.LogUserInput = true;
            RecordingLog.InitRecord();
            try
            {
                F.AddOneRecord(LoaderTests.Networks(doc));

                // A recorded step names the TestUtility call a replay would make and the Wifi set
                // it was made on.
                Assert.Contains(RecordingLog.RecordedSteps, step => step.Contains("TestUtility.AppendOneDefaultRecord") && step.Contains("Wifi"));
            }
            finally
            {
                RecordingLog.EndRecord();
            }
        }

        /// <summary>
        /// CmdConstraintTest's window runs the cases of a folder: here a recorded append, then the recorded delete
        /// step with its record filled in, on the host's document.
        /// </summary>
        [Fact]
        public void ConstraintTest_RunsARecordedCaseOnTheDocument()
        {
            IBLDocument doc = F.CreateDefaultConfiguration(ProductFamily.TELTERA, null);
            F.BeginEditDocument(doc);
            IRecSet networks = LoaderTests.Networks(doc);
            string folder = Path.GetFullPath("ConstraintTestCases");
            // CreateDirectory does nothing if the folder already exists, so a folder left by an
            // earlier run is reused and the case file is overwritten.
            Directory.CreateDirectory(folder);
            // The case appends a default record to the networks, set by full name, and sets record
            // [0]'s SSID to Depot. It then finds that record by its SSID under the set's relative
            // path and deletes it.
            File.WriteAllLines(Path.Combine(folder, "AddAndDelete.case"), new[]
            {
                "<Code> IRecord newRecord=TestUtility.AppendOneDefaultRecord(\"" + networks.FullName + "\"); </Code>",
                "TestUtility.SetFieldValue(\"" + networks.FullName + "[0]/TELTERAWiFiSSID\", \"StrValue\", \"Depot\");",
                "<Code>IRecord selRecord = TestUtility.FindRecordWithSpecificFieldValue(\"" + networks.FullRelPath + "\", \"TELTERAWiFiSSID\", \"StrValue\", \"Depot\"); </Code>",
                "<Code> (selRecord.Parent as IRecSet).DelRecord(selRecord); ; </Code>"
            });
            // The cases run on the testing document, so doc is installed as that document. The
            // networks set read here is then the set they edit.
            TestUtility.ReplaceTestingDocument(doc, false);

            TestController.Instance.RunCases(folder);

            // The one case file gives one result. Its Message is shown if the case did not pass.
            TestResultUiItem result = Assert.Single(TestController.Instance.Results);
            Assert.True(result.Passed, result.Message);
            // The append followed by the delete leaves the set empty.
            Assert.Equal(0, networks.TotalNum);
        }

        [Fact]
        public void Crucher2XML_BreaksOutTheLastCodeplugsDeviceInfo()
        {
            // Only LastCodeplug is filled. Its CFS and DeviceInfoFields each hold one empty XML
            // element.
            CruncherData cruncherData = new CruncherData { LastCodeplug = new APXCodeplug { CFS = "<CFS />", DeviceInfoFields = "<DeviceInfo />" } };
            string cruncherFile = Path.GetFullPath("CmdCrucher2XML_last.cruncher");

            // cruncherData__Serialize2 is private, so it is called through reflection with the
            // data, the target path and false.
            typeof(CmdCrucher2XML).GetMethod("cruncherData__Serialize2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(new CmdCrucher2XML(), new object[] { cruncherData, cruncherFile, false });

            XmlDocument written = new XmlDocument();
            // The output is written next to the cruncher file, under its path with .xml appended.
            written.Load(cruncherFile + ".xml");
            XmlElement[] rows = written.DocumentElement.ChildNodes.OfType<XmlElement>().ToArray();
            // The root's element children, in order, are CFS, DeviceInfo and then the APXCodeplug
            // element itself.
            Assert.Equal(new[] { "CFS", "DeviceInfo", "APXCodeplug" }, rows.Select(r => r.LocalName));
        }
    }
}
