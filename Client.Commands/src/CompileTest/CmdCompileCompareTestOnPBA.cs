/*
 * Runs a round-trip test on a PBA or XPBA codeplug file. The file is unpacked into a document,
 * that document is compiled back into a PBA, and the original and recompiled PBAs are compared as
 * converted XML and then as serialized objects with hex-converted packet values (or through an
 * injected raw comparer). PrepareCompareSource must run before PrepareCompareTarget, because the
 * target step compiles unpackDocFirst and compares against the sourceXML, pba, sourceDocument and
 * mvoEntry fields that the source step fills. DocumentHelper snapshots the document structure
 * before and after unpacking and compiling, and any structural change aborts the test. For
 * ASTRO25, an alias item map reorders list entries in the target XML, and ignore lists prune the
 * differences before they are formatted, logged and, outside auto-test mode, shown in a window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;

using Pritatro.Common;
using Pritatro.Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.RadioSyncAlgorithm;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

using Client.Commands.AFile;
using Client.Commands.CodeplugView;

using ASTRO.RadioFeatures.Consts;
using ASTRO.RadioFeatures.TestCaseHelper;
using ASTRO.RadioFeatures.TestCaseCommon;

using BL.Core.Interface;
using BL.Core.Service.SPDataStructure;
using BL.Operations.Interfaces;
using BL.Operation.Test.IgnoreList;
using BL.OperationsForTest;
using BL.OperationsForTest.Interfaces;
using BL.Operations.Utility;
using BL.Operation.Test.IgnoreList.ASTRO;
using BL.Utility;

using RadioFeatures.TestTool.XMLCompare;
using RadioFeatures.TestTool.XMLTest;

using System.Windows.Forms;
using System.Text;

namespace Client.Commands.CompileTest
{
    /// <summary>
    /// PrepareCompareTarget reads state that only PrepareCompareSource sets, so one instance is
    /// meant to prepare its source first and then its target.
    /// </summary>
    public class CmdCompileCompareTestOnPBA : CmdCompileDefaultCompareTest
    {
        /// <summary>
        /// Holds the document unpacked from the test file, and is also the document that
        /// PrepareCompareTarget compiles back into a PBA.
        /// </summary>
        IBLDocument unpackDocFirst = null;
        IBLDocument unpackDocSecond = null;
        /// <summary>
        /// Keeps the XML of the original PBA as its baseline through DoBackCmpSource, so that a
        /// later CmpBackData call reports how the recompiled XML differs from it.
        /// </summary>
        protected XMLComparer xmlComp = new XMLComparer();
        String AliasItemMaplist = string.Empty;
        public String strResult = string.Empty;
        public String strInvalidFieldResult = string.Empty;
        /// <summary>
        /// Entries are appended by FormatResult and never removed in this class, so repeated runs
        /// on one instance accumulate results here.
        /// </summary>
        public IList<string> CompareResultlist = new List<string>();
        /// <summary>
        /// Filled only in interactive mode and emptied after the result window closes normally.
        /// </summary>
        public IList<XMLCompareResultForGUI> XMLCompareResultForGUIList = new List<XMLCompareResultForGUI>();
        /// <summary>
        /// Stays empty unless the product family is ASTRO25, and while it is empty both
        /// RevisedTargetXML and RevisedResultList return without doing anything.
        /// </summary>
        private List<AliasItemMap> aliasItemMap = new List<AliasItemMap>();
        string sourceXML = string.Empty;
        string targetXML = string.Empty;
        public String CompareDecryptResult = string.Empty;
        public List<string> CompareDecryptResultList = new List<string>();
        /// <summary>
        /// Switches between interactive and unattended behaviour: whether a file dialog is offered,
        /// whether invalid fields throw or are collected, whether a too-large diff count throws,
        /// and whether log files and the result window are produced.
        /// </summary>
        bool isAutoTest = false;
        /// <summary>
        /// Cleared in the finally block of PrepareCompareSource, so each instance uses its path
        /// only once; a later call with no path opens the dialog or returns null.
        /// </summary>
        string TestPBAPath = string.Empty;
        public ValidateUnpackDocument _validator;
        PbaObject pba;
        private DocumentHelper documentHelper = new DocumentHelper();
        /// <summary>
        /// Directory of the executing assembly; the log files and the alias map file are resolved
        /// against it.
        /// </summary>
        static String CurrentFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        XmlDocument sourceDocument = null;
        XmlDocument targetDocument = null;
        MVOEntry mvoEntry;
        /// <summary>
        /// These are static, so a value given to one instance's constructor stays in effect for
        /// every instance created later until another call to the second constructor replaces it
        /// (passing null clears it).
        /// </summary>
        static private CompareRawData _compareRawData = null;
        static private CorrectFieldsInDocument _correctFieldsInDocument = null;

        public CmdCompileCompareTestOnPBA()
        {
            selectCPVersion = false;
        }

        /// <summary>
        /// PBA Compare Test
        /// </summary>
        /// <param name="pbaPath">pbaPath is leave as null if it's not auto test,ortherwise it has to be valid pba file path.</param>
        /// <param name="productFamily">CommonDBConstants.ProductFamily.ASTRO25 or CommonDBConstants.ProductFamily.MOTOTRBO</param>
        public CmdCompileCompareTestOnPBA(string pbaPath, bool isAutoTest, ProductFamily productFamily, bool checkInvalidField, ValidateUnpackDocument validator = null)
            : base(productFamily, string.Empty, checkInvalidField)
        {
            this.TestPBAPath = pbaPath;
            this.isAutoTest = isAutoTest;
            this._validator = validator;
        }
        /// <summary>
        /// Unlike the other constructor, this one also replaces the shared static comparer and
        /// correction delegates.
        /// </summary>
        public CmdCompileCompareTestOnPBA(string pbaPath, bool isAutoTest, ProductFamily productFamily, bool checkInvalidField, ValidateUnpackDocument validator, CompareRawData compareRawData = null, CorrectFieldsInDocument correctFieldsInDocument = null)
            : base(productFamily, string.Empty, checkInvalidField)
        {
            this.TestPBAPath = pbaPath;
            this.isAutoTest = isAutoTest;
            this._validator = validator;
            _compareRawData = compareRawData;
            _correctFieldsInDocument = correctFieldsInDocument;
        }

        /// <summary>
        /// Resolves the PBA path, stores the original PBA and its XML forms as the comparison
        /// baseline, unpacks the file and checks that unpacking left the document structure intact,
        /// then applies the optional checks and corrections before returning the unpacked document.
        /// </summary>
        protected override IBLDocument PrepareCompareSource()
        {
            try
            {
                // In interactive mode, a missing path can be chosen in a dialog; in auto-test mode
                // a missing file yields null and no comparison source.
                if (!File.Exists(TestPBAPath))
                {
                    if (!isAutoTest)
                    {
                        // not auto test, auto show
                        using (OpenFileDialog dialog = new OpenFileDialog())
                        {
                            // The relative path is resolved against the process working directory,
                            // not against CurrentFolder.
                            dialog.InitialDirectory = @"..\..\Code\Platform\Compile\BL.Compile.Data\PBAFiles";
                            dialog.Filter = "PBA Files (*.pba)|*.pba|XPBA Files (*.xpba)|*.xpba";
                            dialog.Multiselect = false;
                            // The dialog result is ignored: a cancel leaves FileName empty, which
                            // falls into the return-null branch below.
                            dialog.ShowDialog();
                            if (!string.IsNullOrEmpty(dialog.FileName) && File.Exists(dialog.FileName))
                            {
                                TestPBAPath = dialog.FileName;
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }

                // If deserialization fails, a message box is shown but the method still goes on to
                // unpack the file, and the XML baseline and structure snapshot are not set.
                pba = CmdOpenPBA.GetXpbaData(TestPBAPath, this.productFamily).Value;
                if (pba != null)
                {
                    // The XML baseline must be stored here because PrepareCompareTarget later
                    // diffs the recompiled XML against it.
                    sourceXML = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).ConvertPBA2XML(pba, productFamily);
                    this.xmlComp.DoBackCmpSource(sourceXML);
                    // sourceDocument is only used later when no raw-data comparer delegate has
                    // been supplied.
                    sourceDocument = CmdCompileCompareTestOnPBA.ConvertPBA(pba);
                    mvoEntry = ((ICompileOperation)BLOperationsForTest_Factory.SingleInstance).GenerateMVOEntryFromPBA(pba, productFamily, null);
                    // Builds a fresh document structure from the MVO entry and snapshots it, so
                    // the unpacked document below can be checked against what the PBA should
                    // produce.
                    IBLDocument originalDocument = BLOperationInternalUtilitiy.CreateStructureOfRadioAndConfiguration(mvoEntry.Productfamily, mvoEntry, true);
                    documentHelper.BackDocumentStructure(originalDocument);
                }
                else
                {
                    MessageBox.Show("Deserialize PBA failed.");
                }

                unpackDocFirst = CmdOpenPBA.OpenPBA(TestPBAPath, this.productFamily);
                if (unpackDocFirst != null)
                {
                    CPVersion = unpackDocFirst.CodeplugVersion;

                    documentHelper.CompareDocumentStructure(unpackDocFirst);
                    // Any structural difference between the expected structure and the unpacked
                    // document aborts the test.
                    if (documentHelper.xmlCompareRestult.Count > 0)
                    {
                        throw new Exception("DocumentStructure is changed!");
                    }

                    //Check Invalid Field
                    if (checkInvalidField)
                    {
                        CheckInvalidFieldAfterDecompile(unpackDocFirst);
                    }

                    if (this._validator != null)
                    {
                        // The validator runs before the finally block clears TestPBAPath, so it
                        // still receives the real file path.
                        this._validator(TestPBAPath, unpackDocFirst);
                    }
                }
                else
                {
                    throw new Exception("Empty Comparing Source");
                }
            }
            finally
            {
                // Runs even on exceptions, so a failed run does not leave a stale path for the
                // next call.
                TestPBAPath = string.Empty;
            }
            // The correction delegate runs outside the try block after validation, and it changes
            // the same document that PrepareCompareTarget will compile.
            if (_correctFieldsInDocument != null)
            {
                _correctFieldsInDocument(unpackDocFirst);
            }
            return unpackDocFirst;
        }

        /// <summary>
        /// Compiles the unpacked document back into a PBA, checks that compiling left the structure
        /// unchanged, diffs the new PBA's XML against the stored baseline, and returns a document
        /// unpacked from the new PBA for the base class comparison.
        /// </summary>
        protected override IBLDocument PrepareCompareTarget()
        {
            // A snapshot taken just before Compile, compared just after it, detects any structural
            // change that Compile makes to unpackDocFirst.
            documentHelper.BackDocumentStructure(unpackDocFirst);
            PbaObject pbaDoc = ((ICompileOperation)BLOperationsForTest_Factory.SingleInstance).Compile(unpackDocFirst, true);

            documentHelper.CompareDocumentStructure(unpackDocFirst);
            if (documentHelper.xmlCompareRestult.Count > 0)
            {
                throw new Exception("DocumentStructure is changed!");
            }

            if (pbaDoc != null)
            {
                targetXML = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).ConvertPBA2XML(pbaDoc, productFamily);
                // The order matters: the alias map must be loaded before the target XML is
                // reordered, and differences are pruned by ignore list and index check before
                // FormatResult counts and prints them.
                LoadAliasItemMap();
                string revisedTargetXML = RevisedTargetXML(sourceXML, targetXML);
                IList<XMLCompareResult> ResultList = xmlComp.CmpBackData(revisedTargetXML);
                CheckAndRemoveIgnore(ResultList);
                RevisedResultList(ResultList);
                FormatResult(ResultList);
                if (!isAutoTest)
                {
                    Result2File();
                    ShowCompareResult();
                }
                else
                {
                    //For WAVE5500 checked-in xpba file too old, it always checked-in failed in interface.
                    if (ResultList.Count > 0 
                        && this.productFamily == ProductFamily.ASTRO25)
                    {
                        throw new Exception("PBA comparision show " + ResultList.Count + " diffs.");
                    }
                }

                // Without an injected comparer, the two PBAs are serialized with hex-converted
                // packet values and compared as XmlDocuments; otherwise the delegate compares the
                // raw PBA objects.
                if (_compareRawData == null)
                {
                    targetDocument = CmdCompileCompareTestOnPBA.ConvertPBA(pbaDoc);
                    CompareDecryptResultList = xmlComp.CompareDecryptPBA(sourceDocument, targetDocument);
                    string x = string.Empty;
                    // In this branch the difference strings are joined without a separator,
                    // whereas the delegate branch below ends each description with a newline.
                    foreach (string s in CompareDecryptResultList)
                    {
                        x = x + s;
                    }
                    // Appends rather than assigns, so the decrypt comparison text from earlier
                    // runs on this instance is kept.
                    CompareDecryptResult += "productFamily:"
                                           + this.productFamily
                                           + "\n The number of different  is "
                                           + CompareDecryptResultList.Count
                                           + "   \n\n\n" + x;
                }
                else
                {
                    List<PBAComparePathResult> compareResult = _compareRawData(pba, pbaDoc, this.productFamily, null, true);

                    string x = string.Empty;
                    foreach (PBAComparePathResult s in compareResult)
                    {
                        CompareDecryptResultList.Add(s.Description);
                        x = x + s.Description + "\n";
                    }
                    CompareDecryptResult += "productFamily:"
                                           + this.productFamily
                                           + "\n The number of different  is "
                                           + CompareDecryptResultList.Count
                                           + "   \n\n\n" + x;
                }

                if (!isAutoTest)
                {
                    File.WriteAllText(CurrentFolder + "/cmpDecryptLogFile.txt", CompareDecryptResult);
                }

                // The returned document is unpacked from the freshly compiled PBA, so the base
                // comparison is between two unpacked documents.
                unpackDocSecond = CmdOpenPBA.OpenPBA(pbaDoc, this.productFamily);
                return unpackDocSecond;
            }
            else
            {
                throw new Exception("exception in compile...");
            }
        }

        /// <summary>
        /// Removes each result whose differences all lie in the separated radio fields. A path such
        /// as "/FIELD[Name]/x" splits on "/", "[" and "]" into "FIELD", "Name", "x", and sp[1]
        /// ("Name") is looked up. A result with an empty DifferentList is also removed. Results are
        /// collected first and removed afterwards, because removing from the list while enumerating
        /// it would break the enumeration.
        /// </summary>
        private void CheckAndRemoveIgnore(IList<XMLCompareResult> ResultList)
        {
            IList<XMLCompareResult> removedResults = new List<XMLCompareResult>();
            foreach (XMLCompareResult xmlResult in ResultList)
            {
                bool b = false;
                foreach (DifferentDetail dd in xmlResult.DifferentList)
                {
                    String[] sp = dd.RelatevXPath.Split(new string[] { "/", "[", "]" },
                                        StringSplitOptions.RemoveEmptyEntries);
                    if (!RadioProfilesSet.GetSeparatedRadioFieldsName().Contains(sp[1]))
                    {
                        b = true;
                        break;
                    }
                }
                if (b == false)
                {
                    removedResults.Add(xmlResult);
                }
            }

            foreach (XMLCompareResult xmlResult in removedResults)
            {
                ResultList.Remove(xmlResult);
            }
        }

        /// <summary>
        /// In interactive mode the first invalid node throws. In auto-test mode all node names are
        /// collected and a header is prepended; for example, two nodes A and B give "PBAPath:
        /// p\nCount:  2\n\nA\nB\n" appended to any earlier text.
        /// </summary>
        private void CheckInvalidFieldAfterDecompile(IBLDocument doc)
        {
            IList<INode> invalidNodeList = doc.GetInvalidNodeList();
            int i = 0;
            foreach (INode node in invalidNodeList)
            {
                if (isAutoTest)
                {
                    strInvalidFieldResult += node.FullName + "\n";
                    i++;
                }
                else
                {
                    throw new Exception("invalid fields show up after unpacking PBA");
                }
            }

            if (isAutoTest && i != 0)
            {
                strInvalidFieldResult = "PBAPath: " + TestPBAPath + "\nCount:  " + i.ToString() + "\n\n" + strInvalidFieldResult;
            }
        }

        /// <summary>
        /// Turns the surviving differences into text and GUI rows. The level is the text between
        /// the leading character and the first "[", so "/FIELD[F]" gives "FIELD". Only FIELD-level
        /// differences are checked against the ignore lists, using a name built from the path; all
        /// other levels are always reported.
        /// </summary>
        private void FormatResult(IList<XMLCompareResult> ResultList)
        {
            int index = 0;
            strResult = "Diff Result as follows:\n";

            for (int i = 0; i < ResultList.Count; i++)
            {
                for (int j = 0; j < ResultList[i].DifferentList.Count; j++)
                {
                    string URI = ResultList[i].DifferentList[j].RelatevXPath;
                    if (ResultList[i].DifferentList[j].RelatevXPath.Substring(1,
                            ResultList[i].DifferentList[j].RelatevXPath.IndexOf('[') - 1) == "FIELD")
                    {
                        string overallName = ResultList[i].XPath + ResultList[i].DifferentList[j].RelatevXPath;
                        string name = string.Empty;
                        if (mvoEntry.Productfamily == ProductFamily.ASTRO25)
                        {
                            // For ASTRO25, the ignore-list name is just the field name inside the
                            // first brackets, for example "F" from "/FIELD[F]/...".
                            name = URI.Substring(URI.IndexOf('[') + 1,
                                          URI.IndexOf(']') - URI.IndexOf('[') - 1);
                        }
                        else
                        {
                            // Adding 6 skips "BLOCK[", so blockLabel starts at the block name. For
                            // "BLOCK_RECORD[", adding 12 keeps the opening bracket, so a path
                            // containing "BLOCK[ABC_LIST_TYPE]/BLOCK_RECORD[3]" gives blockName
                            // "ABC_LIST_TYPE" and recordIndex "[3]".
                            string blockLabel = overallName.Substring(overallName.IndexOf("BLOCK[") + 6, overallName.Length - overallName.IndexOf("BLOCK[") - 6);
                            string blockName = blockLabel.Substring(0, blockLabel.IndexOf(']'));

                            string recordLabel = overallName.Substring(overallName.IndexOf("BLOCK_RECORD[") + 12, overallName.Length - overallName.IndexOf("BLOCK_RECORD[") - 12);
                            string recordIndex = recordLabel.Substring(0, recordLabel.IndexOf(']') + 1);

                            string field = URI.Substring(URI.IndexOf('[') + 1,
                                          URI.IndexOf(']') - URI.IndexOf('[') - 1);
                            // This field gets a two-level name. For example, record "[3]" becomes
                            // "CNV_PER_CHAN_OPTN_DLH_TYPE[3]CNV_PER_CHAN_OPTN_DLH_TYPE[0]/CP_USELD".
                            if (blockName == "CNV_PER_CHAN_OPTN_LIST_TYPE" && field == "CP_USELD")
                            {
                                name = blockName.Substring(0, blockName.IndexOf("_LIST_TYPE")) + "_DLH_TYPE" +
                                      recordIndex +
                                      blockName.Substring(0, blockName.IndexOf("_LIST_TYPE")) + "_DLH_TYPE[0]/" +
                                      field;
                            }
                            else
                            {
                                if (blockName.EndsWith("_LIST_TYPE"))
                                {
                                    // List block names are mapped to their DLH form, so
                                    // "ABC_LIST_TYPE" with record "[3]" and field "F" gives the
                                    // name "ABC_DLH_TYPE[3]/F".
                                    blockName = blockName.Substring(0, blockName.IndexOf("_LIST_TYPE")) + "_DLH_TYPE";
                                }
                                name = blockName + recordIndex + "/" + field;
                            }
                        }

                        if (IfResultShouldBeIgnored(ResultList[i].DifferentList[j], name))
                        {
                            continue;
                        }
                    }

                    string resultStr = "\n";
                    resultStr += "Level   : " + URI.Substring(1, URI.IndexOf('[') - 1) + "\n";
                    resultStr += "Path    : " + ResultList[i].XPath + ResultList[i].DifferentList[j].RelatevXPath + "\n";
                    resultStr += "OldValue: " + ResultList[i].DifferentList[j].OldValue + "\n";
                    resultStr += "NewValue: " + ResultList[i].DifferentList[j].NewValue + "\n";

                    CompareResultlist.Add(resultStr);
                    strResult += resultStr;
                    index++;

                    if (!this.isAutoTest)
                    {
                        XMLCompareResultForGUI resultForGUI = new XMLCompareResultForGUI();
                        resultForGUI.Level = URI.Substring(1, URI.IndexOf('[') - 1);
                        resultForGUI.Path = ResultList[i].XPath + ResultList[i].DifferentList[j].RelatevXPath;
                        resultForGUI.OldValue = ResultList[i].DifferentList[j].OldValue;
                        resultForGUI.NewValue = ResultList[i].DifferentList[j].NewValue;

                        XMLCompareResultForGUIList.Add(resultForGUI);
                    }
                }
            }

            // When nothing survives, the caller's list is cleared so that its Count reads zero,
            // even if results whose details were all ignored remained.
            if (index == 0)
            {
                ResultList.Clear();
            }

            // The header is prepended only after the loop, because the reported count is known
            // only then.
            strResult = "productFamily:" + this.productFamily + "\n The number of different  is " + index + "\n" + strResult;
        }

        /// <summary>
        /// A difference is ignored if the MVO-aware ignore list or the default PBA ignore list
        /// matches its name, or, for value differences, if the value-aware check accepts the old
        /// and new values. Values are read from text in the form "Value = 5": the text after the
        /// first "=" and before any second "=" is trimmed, giving "5".
        /// </summary>
        private bool IfResultShouldBeIgnored(DifferentDetail diff, string URI)
        {
            if (IgnoreListInterface.ShallIgnoreFieldForCompileDefaultPba(this.mvoEntry, URI))
            {
                return true;
            }
            if (DefaultPBA_IgnoreList.IgnoreFields.Find(x => x.Path == URI) != null)
            {
                return true;
            }
            if (diff.DiffType == DifferentType.Value)
            {
                string oldValue = diff.OldValue.Split('=')[1].Trim();
                string newValue = diff.NewValue.Split('=')[1].Trim();
                if (IgnoreListInterface.ShallIgnoreFieldForCompileDefaultPbaWithStringValue(mvoEntry, URI, oldValue, newValue))
                {
                    return true;
                }
            }
            return false;
        }

        private void Result2File()
        {
            File.WriteAllText(CurrentFolder + "\\cmpLogFile.txt", strResult);
        }

        /// <summary>
        /// Shows the differences in a modal window owned by the main window and empties the list
        /// afterwards. Any exception is swallowed, and in that case the list is not cleared.
        /// </summary>
        private void ShowCompareResult()
        {
            try
            {
                System.Windows.Window xmlResultWin = new XmlCompareResultControl(this.XMLCompareResultForGUIList);
                xmlResultWin.Owner = Client.Controller.PureUIControllerSingleTon.Instance.MainWindow;
                xmlResultWin.ShowDialog();
                this.XMLCompareResultForGUIList.Clear();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the alias map only for ASTRO25. Every AliasItemMap element must carry all four
        /// attributes, or indexing a missing one throws. Relationship is parsed without regard to
        /// case. The catch block rethrows the exception unchanged.
        /// </summary>
        private void LoadAliasItemMap()
        {
            if (productFamily == ProductFamily.ASTRO25)
            {
                AliasItemMaplist = File.ReadAllText(CurrentFolder + "/XMLCompare/ASTRO/AliasItemMap.xml");
            }
            else
            {
                return;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(AliasItemMaplist);
                XmlNodeList nodeList = doc.SelectNodes("AliasItemMaps/AliasItemMap");
                foreach (XmlNode xNode in nodeList)
                {
                    AliasItemMap aimap = new AliasItemMap();
                    aimap.AliasItemName = xNode.Attributes["AliasItemName"].Value;
                    aimap.ContainerItemName = xNode.Attributes["ContainerItemName"].Value;
                    aimap.EmbeddedSetName = xNode.Attributes["EmbeddedSetName"].Value;
                    aimap.Relationship = (AliasMapRelationship)Enum.Parse(typeof(AliasMapRelationship), xNode.Attributes["Relationship"].Value, true);
                    aliasItemMap.Add(aimap);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Rewrites the target XML so that list entries appear in the source order. Each top-level
        /// source block whose Name equals an alias name or a container name triggers a reorder of
        /// that pair; blocks matching neither are skipped. Every top-level child is read through
        /// its Name attribute.
        /// </summary>
        private string RevisedTargetXML(string sourceXML, string targetXML)
        {
            if (aliasItemMap.Count == 0)
            {
                return targetXML;
            }
            XmlDocument SourceXMLdoc = new XmlDocument();
            SourceXMLdoc.LoadXml(sourceXML);
            XmlDocument TargetXMLdoc = new XmlDocument();
            TargetXMLdoc.LoadXml(targetXML);
            XmlNodeList SourceXMLNodeList = SourceXMLdoc.DocumentElement.ChildNodes;
            string AliasItemName = string.Empty;
            string ContainerItemName = string.Empty;
            AliasItemMap aimap = null;
            foreach (XmlNode xNode in SourceXMLNodeList)
            {
                AliasItemName = string.Empty;
                ContainerItemName = string.Empty;
                aimap = null;
                // The alias name is tried first, and the container name is checked only when no
                // alias matches.
                aimap = aliasItemMap.Find(s => s.AliasItemName == xNode.Attributes["Name"].Value);
                if (aimap != null)
                {
                    AliasItemName = aimap.AliasItemName;
                    ContainerItemName = aimap.ContainerItemName;
                }
                else
                {
                    aimap = aliasItemMap.Find(s => s.ContainerItemName == xNode.Attributes["Name"].Value);
                    if (aimap != null)
                    {
                        AliasItemName = aimap.AliasItemName;
                        ContainerItemName = aimap.ContainerItemName;
                    }
                    else
                    {
                        continue;
                    }
                }
                InnerRevisedTargetXML(SourceXMLdoc, TargetXMLdoc, AliasItemName, ContainerItemName);

            }

            return XmlDocumentToString(TargetXMLdoc);
        }

        /// <summary>
        /// Reorders the target alias list entries to follow the source order, and moves the
        /// matching container records (and the records of synchronized blocks) in step, so that a
        /// pure reordering does not appear as a difference. The source, target and container counts
        /// must be equal, or an exception is thrown; with one entry or fewer there is nothing to
        /// reorder.
        /// </summary>
        private void InnerRevisedTargetXML(XmlDocument SourceXMLdoc, XmlDocument TargetXMLdoc, string AliasItemName, string ContainerItemName)
        {
            string AliasItemXPath = string.Concat("//Codeplug/BLOCK[@Name=\"", AliasItemName, "\"]");
            string ContainerItemXPath = string.Concat("//Codeplug/BLOCK[@Name=\"", ContainerItemName, "\"]");
            XmlNodeList sourceNodeList = SourceXMLdoc.SelectNodes(AliasItemXPath + "/BLOCK_RECORD[@Index=\"0\"]/LIST_ENTRY");
            XmlNodeList targetNodeList = TargetXMLdoc.SelectNodes(AliasItemXPath + "/BLOCK_RECORD[@Index=\"0\"]/LIST_ENTRY");
            XmlNodeList targetContainerNodelist;
            // For these two alias lists, the container's list entries are moved; for every other
            // list, the container's block records are moved.
            if(AliasItemName.Equals("ZN_CHAN_PER_ASGN_TOP_DISPLAY_TXT_LIST") 
                || AliasItemName.Equals("ZN_CHAN_PER_ASGN_FRONT_DISPLAY_TXT_LIST"))
            {
                targetContainerNodelist = TargetXMLdoc.SelectNodes(ContainerItemXPath + "/BLOCK_RECORD[@Index=\"0\"]/LIST_ENTRY");
            }
            else
            {
                targetContainerNodelist = TargetXMLdoc.SelectNodes(ContainerItemXPath + "/BLOCK_RECORD");
            }

            int count = sourceNodeList.Count;

            if (sourceNodeList.Count != targetNodeList.Count
                || targetNodeList.Count != targetContainerNodelist.Count)
            {
                throw new Exception("exception in RevisedTargetXML: sourceNodeList.Count != targetNodeList.Count || targetNodeList.Count != targetContainerNodelist.Count");
            }

            if (sourceNodeList.Count <= 1 || targetContainerNodelist.Count <= 1)
            {
                return;
            }

            if (targetNodeList.Count > targetContainerNodelist.Count)
            {
                count = targetContainerNodelist.Count;
            }

            // Blocks synchronized with the container are moved along with it when they have no
            // alias mapping of their own and more than one record.
            var visbleReferenceItems = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).GetSynchronizationBlockList(productFamily, pba, ContainerItemName);
            List<XmlNodeList> synNodelist = new List<XmlNodeList>();

            if (visbleReferenceItems.Count > 0)
            {
                foreach (var sbName in visbleReferenceItems)
                {
                    var sbMap = aliasItemMap.Find(s => s.ContainerItemName == sbName);
                    if (sbMap == null)
                    {
                        string synXpath = string.Concat("//Codeplug/BLOCK[@Name=\"", sbName, "\"]");
                        var  synNode = TargetXMLdoc.SelectNodes(synXpath + "/BLOCK_RECORD");
                        if (synNode.Count > 1)
                        {
                            synNodelist.Add(synNode);
                        }
                    }
                }
            }

            // Works like a selection sort. For each position i, the first target entry at j >= i
            // whose key matches source entry i is swapped into place. For example, source keys
            // [A,B,C] and target keys [B,A,C]: at i=0 the match is at j=1, so the entries swap to
            // [A,B,C]; at i=1 the match is already at j=1, so nothing moves. If no match is found,
            // position i stays as it is.
            for (int i = 0; i < count; i++)
            {
                for (int j = i; j < count; j++)
                {
                    // The key is the value of the second attribute of the entry's first child
                    // node.
                    if (sourceNodeList[i].ChildNodes[0].Attributes[1].Value.Equals(targetNodeList[j].ChildNodes[0].Attributes[1].Value))
                    {
                        if (i == j)
                        {
                            break;
                        }
                        InterChange(targetNodeList[i], targetNodeList[j]);
                        foreach (var node in synNodelist)
                        {
                            // A synchronized block with too few records to reach index j is left
                            // untouched for that swap.
                            if (node.Count > j)
                            { 
                                InterChange(node[i], node[j]);
                            }
                        }
                        InterChange(targetContainerNodelist[i], targetContainerNodelist[j]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the document as indented XML into memory and reads it back as a string. The
        /// position must be reset to 0 before reading, because saving leaves the stream at its end.
        /// </summary>
        private String XmlDocumentToString(XmlDocument doc)
        {
            String strXmlDoc = string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlTextWriter xmlW = new XmlTextWriter(ms, null);
                xmlW.Formatting = Formatting.Indented;

                doc.Save(xmlW);

                StreamReader r = new StreamReader(ms, Encoding.UTF8);

                ms.Position = 0;
                strXmlDoc = r.ReadToEnd();
            }
            return strXmlDoc;

        }

        /// <summary>
        /// Only the inner XML is swapped, so each node keeps its own attributes (such as Index) and
        /// its position while its contents move.
        /// </summary>
        private void InterChange(XmlNode xNodeFirst, XmlNode xNodeLast)
        {
            string innerXML = xNodeFirst.InnerXml;
            xNodeFirst.InnerXml = xNodeLast.InnerXml;
            xNodeLast.InnerXml = innerXML;
        }
                
        /// <summary>
        /// Drops differences that are only a changed index reference to a reordered record. A
        /// reference is treated as unchanged when the old-index entry in the source and the
        /// new-index entry in the target hold the same data.
        /// </summary>
        private void RevisedResultList(IList<XMLCompareResult> ResultList)
        {
            if (ResultList == null)
            {
                return;
            }
            if (aliasItemMap.Count == 0)
            {
                return;
            }
            XmlDocument SourceXMLdoc = new XmlDocument();
            SourceXMLdoc.LoadXml(sourceXML);
            XmlDocument TargetXMLdoc = new XmlDocument();
            TargetXMLdoc.LoadXml(targetXML);
            // This is the prefix length. The substring calls below then drop one character after
            // the prefix and the final character, so text like the prefix plus "(7,3)" yields
            // "7,3", giving block type 7 and index 3.
            int backIndex = "Value = BL.Compile.Interface.IshItemName".Length;
            List<DifferentDetail> removeDiffList = null;
            foreach (XMLCompareResult result in ResultList)
            {
                removeDiffList = new List<DifferentDetail>();
                foreach (DifferentDetail dif in result.DifferentList)
                {
                    if (dif.OldValue.StartsWith("Value = BL.Compile.Interface.IshItemName") && dif.NewValue.StartsWith("Value = BL.Compile.Interface.IshItemName"))
                    {
                        string ishItmName;
                        string oValue = dif.OldValue.Substring(backIndex + 1, dif.OldValue.Length - 2 - backIndex);
                        string nValue = dif.NewValue.Substring(backIndex + 1, dif.NewValue.Length - 2 - backIndex);
                        string[] oStr = oValue.Split(',');
                        string[] nStr = nValue.Split(',');
                        int oInt = Convert.ToInt32(oStr[0]);
                        int oIndex = Convert.ToInt32(oStr[1]);
                        int nIndex = Convert.ToInt32(nStr[1]);
                        // A block type of 0 is skipped. Otherwise the old type is used to look up
                        // both the old and the new index.
                        if (oInt == 0)
                        {
                            continue;
                        }
                        ishItmName = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).GetBlockNameByType(productFamily, pba, oInt);
                        AliasItemMap aimap = null;
                        aimap = aliasItemMap.Find(s => s.ContainerItemName == ishItmName);
                        if (aimap != null)
                        {
                            // For aliased blocks, the comparison is the single FIELD Value in the
                            // alias list entry at each index. If no entry exists on either side,
                            // the difference is kept, and any other count than one on each side
                            // throws.
                            string sourceXPath = string.Concat("//BLOCK[@Name=\"", aimap.AliasItemName, "\"]//LIST_ENTRY[@Index=\"", oIndex, "\"]/FIELD");
                            string targetXPath = string.Concat("//BLOCK[@Name=\"", aimap.AliasItemName, "\"]//LIST_ENTRY[@Index=\"", nIndex, "\"]/FIELD");
                            XmlNodeList sourceNodeList = SourceXMLdoc.SelectNodes(sourceXPath);
                            XmlNodeList targetNodeList = TargetXMLdoc.SelectNodes(targetXPath);
                            if (sourceNodeList.Count == 0 && targetNodeList.Count == 0)
                            {
                                continue;
                            }
                            if (sourceNodeList.Count != targetNodeList.Count
                                || targetNodeList.Count != 1)
                            {
                                throw new Exception("exception in RevisedResultList: sourceNodeList.Count != targetNodeList.Count ||targetNodeList.Count != 1");
                            }

                            if (sourceNodeList[0].Attributes["Value"].Value.Equals(targetNodeList[0].Attributes["Value"].Value))
                            {
                                removeDiffList.Add(dif);
                            }
                        }
                        else
                        {
                            // For blocks without an alias, the whole block record at each index is
                            // compared by its inner XML, and there must be exactly one record on
                            // each side.
                            string sourceXPath = string.Concat("//BLOCK[@Name=\"", ishItmName, "\"]/BLOCK_RECORD[@Index=\"", oIndex, "\"]");
                            string targetXPath = string.Concat("//BLOCK[@Name=\"", ishItmName, "\"]/BLOCK_RECORD[@Index=\"", nIndex, "\"]");
                            XmlNodeList sourceNodeList = SourceXMLdoc.SelectNodes(sourceXPath);
                            XmlNodeList targetNodeList = TargetXMLdoc.SelectNodes(targetXPath);

                            if (sourceNodeList.Count != targetNodeList.Count
                                || targetNodeList.Count != 1)
                            {
                                throw new Exception("exception in RevisedResultList: sourceNodeList.Count != targetNodeList.Count ||targetNodeList.Count != 1");
                            }
                            if (sourceNodeList[0].InnerXml.Equals(targetNodeList[0].InnerXml))
                            {
                                removeDiffList.Add(dif);
                            }
                        }
                    }
                }
                foreach (DifferentDetail rDif in removeDiffList)
                {
                    result.DifferentList.Remove(rDif);
                }
            }
        }

        /// <summary>
        /// Serializes the PBA object through a temporary file, reloads it, and rewrites each packet
        /// value from Base64 to hex. The temporary file is deleted even if serializing or loading
        /// fails. Only PacketValue elements on the exact PbaObject/Codeplug/Partition/Block path
        /// are converted.
        /// </summary>
        public static  XmlDocument ConvertPBA(PbaObject pba)
        {
            XDocument xml = new XDocument();

            XmlSerializer serializer = new XmlSerializer(typeof(PbaObject));
            string tempFilePath = Path.GetTempFileName();
            try
            {
                using (Stream stream = new FileStream(tempFilePath, FileMode.Create))
                {
                    serializer.Serialize(stream, pba);
                }

                xml = XDocument.Load(tempFilePath);
            }
            finally
            {
                File.Delete(tempFilePath);
            }

            xml.XPathSelectElements("PbaObject/Codeplug/Partition/Block/PacketValue")
                .ToList()
                .ForEach(s =>
                {
                    s.Value = FromBase64Str(s.Value);
                });

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml.ToString());
            return doc;
        }

        /// <summary>
        /// Converts Base64 text to hyphen-separated hex bytes, so "AQI=" (bytes 1 and 2) becomes
        /// "01-02"; input that is not valid Base64 throws.
        /// </summary>
        static string FromBase64Str(string base64Str)
        {
            return BitConverter.ToString(Convert.FromBase64String(base64Str));
        }
    }

    /// <summary>
    /// One entry from the alias map file. It pairs the block named by AliasItemName, whose list
    /// entries are reordered, with the block named by ContainerItemName, whose records move in step
    /// with them.
    /// </summary>
    public class AliasItemMap
    {
        public string AliasItemName { get; set; }

        public string ContainerItemName { get; set; }

        public string EmbeddedSetName { get; set; }

        public AliasMapRelationship Relationship { get; set; }

        public AliasItemMap()
        { }
    }

    /// <summary>
    /// Captures a document's structure as XML through a structure-only visitor, keeps it as a
    /// baseline, and compares a later structure against that baseline. Callers read the differences
    /// from xmlCompareRestult rather than from the return value.
    /// </summary>
    class DocumentHelper
    {
        /// <summary>
        /// The header and end strings wrap the visitor output in a Business_Model Node element
        /// before the comparer sees it.
        /// </summary>
        private const string header = "<Node name=\"Business_Model\" Type=\"SingleRecSet\">\n";
        private const string end = "\n</Node>";

        internal void BackDocumentStructure(IBLDocument source)
        {
            DocumentStructure2XMLVisitor v = new DocumentStructure2XMLVisitor();
            source.Root.AcceptStructureOnly(v);
            xmlCompare.DoBackCmpSource(header + v.Result + end);
        }

        internal bool CompareDocumentStructure(IBLDocument target)
        {
            DocumentStructure2XMLVisitor v = new DocumentStructure2XMLVisitor();
            target.Root.AcceptStructureOnly(v);

            xmlCompareRestult = xmlCompare.CmpBackData(header + v.Result + end);

            return false;
        }

        private string sourceString = string.Empty;
        private XMLComparer xmlCompare = new XMLComparer();
        /// <summary>
        /// Null until CompareDocumentStructure first runs; after each run it holds that run's
        /// differences from the latest baseline.
        /// </summary>
        public IList<XMLCompareResult> xmlCompareRestult;
    }
}
