/*
 * Checks that a PBA compiled from the default document built from its own MVO entry matches the
 * original PBA. DoAction converts the original PBA to XML as the comparison source, then compiles
 * a fresh full document created from the MVO entry and converts that result to XML as the target.
 * For ASTRO, an alias item map is used to reorder the target's list entries and container records
 * into the source order before comparing. Afterwards, IshItemName differences whose referenced
 * content is equal are removed. FormatResult filters what remains through the ignore list and
 * formats it; in interactive runs the text is written to a log file and the rows are shown in a
 * window. DoAction sets sourceXML, targetXML, pba, mvoEntry and aliasItemMap before the helpers
 * read them, so the helpers only work after those steps.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Client.Commands.AFile;
using Client.Controller;
using RadioFeatures.TestTool.XMLCompare;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.OperationsForTest;
using BL.OperationsForTest.Interfaces;
using BL.Operations;
using BL.Operations.Interfaces;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Compile.Interface;
using Client.Commands.AEdit.Redo;
using BL.Operation.Test.IgnoreList;

using ASTRO.RadioFeatures.TestCaseHelper;

namespace Client.Commands.CompileTest
{
    public class CmdCompileDefaultMVOCompareTest : IMenuCommand
    {
        /// <summary>
        /// Directory of the executing assembly; the log file and the ASTRO alias map file are
        /// located relative to it.
        /// </summary>
        private static string CurrentFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// When true no dialog is shown: a None product family throws, a missing PBA file ends the
        /// run without output, and results are neither written to file nor displayed.
        /// </summary>
        private bool isAutoTest;

        private String TestPBAPath = String.Empty;
        private String MVOFilterList = String.Empty;
        /// <summary>
        /// The comparer keeps state between calls: DoAction gives it the source with
        /// DoBackCmpSource first, and only later calls CmpBackData with the target, so that order
        /// must be kept.
        /// </summary>
        protected XMLComparer xmlComp = new XMLComparer();

        /// <summary>
        /// Both XML strings are assigned in DoAction and parsed again by RevisedResultList, which
        /// therefore must run after the compile step.
        /// </summary>
        private string sourceXML = string.Empty;
        private string targetXML = string.Empty;
        private string AliasItemMaplist = string.Empty;
        /// <summary>
        /// Filled by LoadAliasItemMap. Nothing here clears it, so each run on the same instance
        /// appends the entries again, and Find returns the first match.
        /// </summary>
        private List<AliasItemMap> aliasItemMap = new List<AliasItemMap>();

        private Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily;

        /// <summary>
        /// Each reported difference is appended here as a text block; no code in this class clears
        /// it between runs.
        /// </summary>
        public IList<String> CompareResultlist = new List<String>();

        /// <summary>
        /// Rows for the result window, added only in interactive runs and cleared by
        /// ShowCompareResult whether the window closes normally or fails.
        /// </summary>
        public IList<XMLCompareResultForGUI> XMLCompareResultForGUIList = new List<XMLCompareResultForGUI>();

        /// <summary>
        /// Rebuilt by FormatResult as a header with the product family and difference count,
        /// followed by the same blocks added to CompareResultlist.
        /// </summary>
        public string strResult = String.Empty;

        private ValidateUnpackDocument validator;

        public CmdCompileDefaultMVOCompareTest()
        {
        }

        /// <summary>
        /// An empty or nonexistent path makes DoAction ask for a file in interactive mode, and
        /// ProductFamily.None makes it ask for a product line.
        /// </summary>
        public CmdCompileDefaultMVOCompareTest(string TestPBAPath, bool isAutoTest,
           Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily, ValidateUnpackDocument validator = null)
        {
            this.TestPBAPath = TestPBAPath;
            this.isAutoTest = isAutoTest;
            this.productFamily = productFamily;
            this.validator = validator;
        }
        
        #region IMenuCommand Members
        public bool CanAction()
        {
            return true;
        }

       /// <summary>
       /// The original PBA, kept for the GetSynchronizationBlockList and GetBlockNameByType lookups
       /// made during the revision steps.
       /// </summary>
       private Pritatro.Common.Communication.Pba.PbaObject pba;
       /// <summary>
       /// Taken from the opened original document; FormatResult reads its product family and passes
       /// it to the ignore list check.
       /// </summary>
       private MVOEntry mvoEntry;


        public void DoAction(object arg)
        {
            IBLDocument doc1 = null;

            IBLDocument doc2 = null;

            try
            {
                #region select Product Line
                // A product family is needed to read and convert the PBA. Interactive runs ask for
                // one, and cancelling ends the run; automated runs cannot ask, so they throw.
                if (productFamily == ProductFamily.None)
                {
                    if (!isAutoTest)
                    {
                        SelectProductLine spl = new SelectProductLine();
                        spl.ShowDialog();

                        if (spl.Result == DialogResult.Cancel)
                            return;

                        productFamily = spl.CurProductFamily;
                    }
                    else
                        throw new Exception("ProductFamily is None");
                }

                #endregion

                // The dialog's initial directory is relative, so it resolves against the process
                // working directory. Cancelling leaves FileName empty and ends the run.
                if (!File.Exists(TestPBAPath))
                {
                    if (!isAutoTest)
                    {
                        using (OpenFileDialog ofd = new OpenFileDialog())
                        {
                            ofd.InitialDirectory = @"..\..\Code\Platform\Compile\BL.Compile.Data\PBAFiles";
                            ofd.Filter = "PBA Files (*.pba)|*.pba";
                            ofd.Multiselect = false;
                            ofd.ShowDialog();

                            if (!string.IsNullOrEmpty(ofd.FileName) && File.Exists(ofd.FileName))
                                TestPBAPath = ofd.FileName;
                            else
                                return;
                        }
                    }
                    else
                        return;
                }

                var firstPba = CmdOpenPBA.GetXpbaData(TestPBAPath, productFamily);

                var pbaObject = firstPba.Value;

                // With no PBA object nothing can be compared, so the run ends here; the finally
                // block still clears the path.
                if(pbaObject!=null) {
                    
                    // The original PBA in XML form becomes the reference that every later
                    // difference is measured against.
                    sourceXML = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).ConvertPBA2XML(pbaObject,productFamily);

                    xmlComp.DoBackCmpSource(sourceXML);
                }
                else
                    return;

                // Stored before compiling because InnerRevisedTargetXML and RevisedResultList
                // query block information from this object.
                this.pba = pbaObject;

                //open the PBA to get the full document with CPA
                doc1 = CmdOpenPBA.OpenPBA(TestPBAPath, productFamily);

                // The MVO entry is taken from the full opened document, and a new full document is
                // created from that entry alone. Compiling this new document shows what the
                // defaults produce.
                this.mvoEntry = MVOProvider.SingleInstance.GetMVOEntryFromBLDocument(doc1);

                doc2 = CmdOpenPBA.CreateFullDocumentWithMVO(productFamily, this.mvoEntry);

                //compile with CPA
                PbaObject compiledPba = ((ICompileOperation)BLOperationsForTest_Factory.SingleInstance).Compile(doc2, true);

                // A null compile result means no target exists, so no comparison or output
                // happens.
                if(compiledPba!=null)
                {
                    targetXML = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).ConvertPBA2XML(compiledPba,productFamily);
                    // The alias map must be loaded before RevisedTargetXML and RevisedResultList;
                    // both return early when the map is empty, which is always the case for
                    // non-ASTRO families.
                    LoadAliasItemMap();
                    string SuccessfulTargetXML = RevisedTargetXML(sourceXML, targetXML);
                    IList<XMLCompareResult> ResultList = xmlComp.CmpBackData(SuccessfulTargetXML);

                    RevisedResultList(ResultList);
                    FormatResult(ResultList);

                    if (!isAutoTest)
                    {
                        Result2File();
                        ShowCompareResult();
                    }
                }
                // The path is also cleared in finally, so the next DoAction on this instance asks
                // for a file again unless the caller sets a new path.
                TestPBAPath = String.Empty;
            }
            catch
            {
                // Rethrows unchanged, keeping the stack trace; the finally block still runs first.
                throw;
            }
            finally
            {
                TestPBAPath = String.Empty;

                // Both documents are disposed whether the run succeeded, returned early or threw,
                // as long as they were created.
                if (doc1 != null)
                {
                    doc1.Dispose();
                }

                if (doc2 != null)
                {
                    doc2.Dispose();
                }
            }
        }

        /// <summary>
        /// Format Result
        /// </summary>
        /// <param name="ResultList"></param>
        private void FormatResult(IList<XMLCompareResult> ResultList)
        {
            // Counts only the differences that pass the ignore list; the counted total goes into
            // the header.
            int count = 0;
            strResult = "Diff Result as follows:\n";
            for (int i = 0; i < ResultList.Count; i++)
            {
                for (int j = 0; j < ResultList[i].DifferentList.Count; j++)
                {
                    string RelatevXPathTemp = ResultList[i].DifferentList[j].RelatevXPath; //[Level=BLOCK,Name=CP_USELD_DLH_TYPE,Index=0]

                    // Text between the first character of the relative path and its first '['; for
                    // example "/FIELD[...]" gives "FIELD". A relative path without '[' would make
                    // Substring throw.
                    string RelatevXPathHead = ResultList[i].DifferentList[j].RelatevXPath.Substring(1, ResultList[i].DifferentList[j].RelatevXPath.IndexOf('[') - 1); //Level=BLOCK

                    string tempPathValue = string.Empty;  //Name=CP_USELD_DLH_TYPE
                    // The absolute path of the difference. The non-ASTRO branches parse block
                    // names and record indices out of it.
                    string xPath = ResultList[i].XPath + ResultList[i].DifferentList[j].RelatevXPath; //"//Codeplug/BLOCK[@Name=\"CA_MULTI_KEY_TBL\"]/BLOCK_RECORD[@Index=\"0\"]/LIST_ENTRY[@Index=\"0\"]/BLOCK[@Name=\"CA_MULTI_KEY_ENTRY_LIST_TYPE\"]/BLOCK_RECORD[@Index=\"0\"]"+"[Level=BLOCK,Name=CP_USELD_DLH_TYPE,Index=0]";

                    string PathValue;

                    if (RelatevXPathHead.Equals("FIELD")) //[Level=FIELD,Name=CP_USELD,Value]
                    {
                        // For ASTRO fields the ignore key is the text inside the first bracket
                        // pair of the relative path.
                        if (this.mvoEntry.Productfamily == ProductFamily.ASTRO)
                        {
                            tempPathValue = RelatevXPathTemp.Substring(RelatevXPathTemp.IndexOf('[') + 1, RelatevXPathTemp.IndexOf(']') - RelatevXPathTemp.IndexOf('[') - 1);
                        }
                        else
                        {
                            //here xPath always has this head: "//Codeplug/BLOCK[@Name=\"CA_MULTI_KEY_TBL\"]"

                            string temp4 = xPath.Substring(xPath.IndexOf("BLOCK[") + 6, xPath.Length - xPath.IndexOf("BLOCK[") - 6);

                            //this BLOCK NAME can be directly used to locate the source/target alias;
                            string BLOCK_NAME = temp4.Substring(0, temp4.IndexOf(']')).Replace("@Name=", "").Trim('"');

                            //there is a special case, where it is under CNV_PER_CHAN_OPTN_TBL[0]/CNV_PER_CHAN_OPTN_LIST_TYPE[22]/CP_USELD

                            String strNestedName = string.Empty;

                            // BLOCK_NAME above is the text of the first BLOCK[...] with "@Name="
                            // and the quotes removed. The offset 12 is one less than the length of
                            // "BLOCK_RECORD[", so the '[' is kept and strNestedName includes both
                            // brackets, for example [@Index="3"].
                            string temp5 = xPath.Substring(xPath.IndexOf("BLOCK_RECORD[") + 12, xPath.Length - xPath.IndexOf("BLOCK_RECORD[") - 12);

                            strNestedName = temp5.Substring(0, temp5.IndexOf(']') + 1);

                            // The field key is the text inside the first bracket pair of the
                            // relative path, as in the ASTRO branch.
                            string FIELD_NAME = RelatevXPathTemp.Substring(RelatevXPathTemp.IndexOf('[') + 1, RelatevXPathTemp.IndexOf(']') - RelatevXPathTemp.IndexOf('[') - 1);

                            //special case, insert  CNV_PER_CHAN_OPTN_DLH_TYPE[0]
                            if (BLOCK_NAME == "CNV_PER_CHAN_OPTN_LIST_TYPE" && FIELD_NAME == "CP_USELD")
                            {
                                // The result repeats the DLH block name twice. For record
                                // [@Index="22"] it gives
                                // CNV_PER_CHAN_OPTN_DLH_TYPE[@Index="22"]CNV_PER_CHAN_OPTN_DLH_TYPE[0]/CP_USELD.
                                tempPathValue = BLOCK_NAME.Substring(0, BLOCK_NAME.IndexOf("_LIST_TYPE")) + "_DLH_TYPE" + strNestedName + BLOCK_NAME.Substring(0, BLOCK_NAME.IndexOf("_LIST_TYPE")) + "_DLH_TYPE[0]" + "/" + FIELD_NAME;
                            }
                            else
                            {
                                if (BLOCK_NAME.EndsWith("_LIST_TYPE"))
                                {
                                    // The first "_LIST_TYPE" is replaced, for example A_LIST_TYPE
                                    // becomes A_DLH_TYPE, so the key uses the DLH block name.
                                    BLOCK_NAME = BLOCK_NAME.Substring(0, BLOCK_NAME.IndexOf("_LIST_TYPE")) + "_DLH_TYPE";
                                }

                                // For example, block A_DLH_TYPE, record [@Index="3"] and field key
                                // K give A_DLH_TYPE[@Index="3"]/K.
                                tempPathValue = BLOCK_NAME + strNestedName + "/" + FIELD_NAME; // [Level=BLOCK,Name=CP_USELD_DLH_TYPE,Index=0]
                            }
                        }
                    }
                    else
                    {
                        if (this.mvoEntry.Productfamily == ProductFamily.ASTRO)
                        {
                            // For ASTRO non-field differences the whole relative path is used as
                            // the ignore key.
                            tempPathValue = RelatevXPathTemp;//Name=CP_USELD_DLH_TYPE
                        }
                        else
                        {
                            // Takes the text inside the first BLOCK[...] of the absolute path as
                            // it stands. Unlike the field branch, "@Name=" and the quotes are not
                            // removed here.
                            string temp6 = xPath.Substring(xPath.IndexOf("BLOCK[") + 6, xPath.Length - xPath.IndexOf("BLOCK[") - 6);

                            tempPathValue = temp6.Substring(0, temp6.IndexOf(']'));//Name= tempPathValue

                            if (tempPathValue.EndsWith("_LIST_TYPE"))
                            {
                                tempPathValue = tempPathValue.Substring(0, tempPathValue.IndexOf("_LIST_TYPE")) + "_DLH_TYPE";
                            }
                        }

                    }

                    //Here need to use tempPathValue instead of RelatevXPath since specific information need to be added
                    if (!IgnoreListInterface.ShallIgnoreFieldForCompileDefaultPbaWithMvo(this.mvoEntry, tempPathValue))
                    {
                        // Only differences that the ignore list does not exclude for this MVO
                        // entry reach this point. Each one is formatted as a four-line block with
                        // level, full path, old value and new value.
                        string temp = "\n";
                        temp = temp + "Level   : " + RelatevXPathTemp.Substring(1, RelatevXPathTemp.IndexOf('[') - 1) + "\n";
                        temp = temp + "Path    : " + ResultList[i].XPath + ResultList[i].DifferentList[j].RelatevXPath + "\n";
                        temp = temp + "OldValue: " + ResultList[i].DifferentList[j].OldValue + "\n";
                        temp = temp + "NewValue: " + ResultList[i].DifferentList[j].NewValue + "\n";

                        CompareResultlist.Add(temp);

                        strResult += temp;
                        count++;

                        // GUI rows are built only when a window will be shown, so automated runs
                        // keep XMLCompareResultForGUIList empty.
                        if (!isAutoTest)
                        {
                            XMLCompareResultForGUI item = new XMLCompareResultForGUI();
                            item.Level = RelatevXPathTemp.Substring(1, RelatevXPathTemp.IndexOf('[') - 1);

                            item.Path = ResultList[i].XPath + ResultList[i].DifferentList[j].RelatevXPath;
                            item.OldValue = ResultList[i].DifferentList[j].OldValue;
                            item.NewValue = ResultList[i].DifferentList[j].NewValue;

                            XMLCompareResultForGUIList.Add(item);
                        }
                    }
                }
            }

            if (count == 0)
            {
                // Clears the caller's list when nothing was reported, even if ignored differences
                // were in it, so the list is empty after a clean run.
                ResultList.Clear();
            }

            // The header is prepended after the loop because the count is known only then.
            strResult = "productFamily:" + productFamily + "\n The number of different  is " + count + "\n" + strResult;
        }


        private void Result2File()
        {
            // Overwrites any earlier log in the assembly folder with the text of this run.
            File.WriteAllText(CurrentFolder + "/MvoCmpLogFile.txt", strResult);
        }

        private void ShowCompareResult()
        {
            try
            {
                // Modal WPF window owned by the main window; ShowDialog blocks until the window is
                // closed.
                System.Windows.Window window = new XmlCompareResultControl(XMLCompareResultForGUIList);
                window.Owner = PureUIControllerSingleTon.Instance.MainWindow;
                window.ShowDialog();

                // Cleared after display so the rows of this run are not shown again by a later run
                // on the same instance.
                XMLCompareResultForGUIList.Clear();
            }
            catch (Exception ex)
            {
                XMLCompareResultForGUIList.Clear();
                MessageBox.Show(ex.Message);
            }
        }


        #region new func for loading AliasItemMap
        private void LoadAliasItemMap()
        {
            // Only ASTRO has an alias map file. For other families the map stays empty, and both
            // revision steps then do nothing.
            if (productFamily == ProductFamily.ASTRO)
            {
                 AliasItemMaplist = File.ReadAllText(CurrentFolder + "/XMLCompare/ASTRO/AliasItemMap.xml");;

            }
            else
            {
                return;
            }

            try
            {
                XmlDocument AliasItemMapXmlDoc = new XmlDocument();
                AliasItemMapXmlDoc.LoadXml(AliasItemMaplist);
                // Each AliasItemMap element must carry all four attributes; a missing one makes
                // Attributes[...] null and throws. Relationship is parsed ignoring case.
                XmlNodeList xnl = AliasItemMapXmlDoc.SelectNodes("AliasItemMaps/AliasItemMap");
                foreach (XmlNode xNode in xnl)
                {
                    aliasItemMap.Add(new AliasItemMap()
                    {
                        AliasItemName = xNode.Attributes["AliasItemName"].Value,
                        ContainerItemName = xNode.Attributes["ContainerItemName"].Value,
                        EmbeddedSetName = xNode.Attributes["EmbeddedSetName"].Value,
                        Relationship = (AliasMapRelationship)Enum.Parse(typeof(AliasMapRelationship), xNode.Attributes["Relationship"].Value, true)
                    });
                }
            }
            catch (Exception)
            {

                // Rethrows load and parse failures to DoAction unchanged, so the run stops before
                // comparing.
                throw;
            }

        }


        /// <summary>
        /// Reorders the target so that list entries paired by the alias map appear in source order,
        /// which keeps the comparer from reporting reordered entries as changed values.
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

            // Only top-level blocks under the source root are checked. Each must have a Name
            // attribute, or the lookup throws.
            XmlNodeList SourceItemNodeList = SourceXMLdoc.DocumentElement.ChildNodes;

            AliasItemMap ciName;

            foreach (XmlNode xNode in SourceItemNodeList)
            {
                string AliasItemName = String.Empty;
                string ContainerName = String.Empty;

                ciName = null;

                // A block may be mapped either as an alias item or as a container. The alias-name
                // match is tried first, and both cases give the same alias/container pair.
                ciName = aliasItemMap.Find(s => s.AliasItemName == xNode.Attributes["Name"].Value);

                if (ciName != null)
                {
                    AliasItemName = ciName.AliasItemName;
                    ContainerName = ciName.ContainerItemName;
                }
                else
                {
                    ciName = aliasItemMap.Find(s => s.ContainerItemName == xNode.Attributes["Name"].Value);

                    if (ciName == null)
                    {
                        // Blocks that appear in no map entry are left as compiled.
                        continue;
                    }

                    AliasItemName = ciName.AliasItemName;
                    ContainerName = ciName.ContainerItemName;
                }

                InnerRevisedTargetXML(SourceXMLdoc, TargetXMLdoc, AliasItemName, ContainerName);
            
            }

            // Serialized with indentation; the result replaces the raw target text for the
            // comparison only, while the targetXML field keeps the compiled text.
            return XmlDocumentToString(TargetXMLdoc);
        }



        /// <summary>
        /// Sorts the target alias list entries to match the source order and moves the container
        /// records, and the records of any synchronization blocks, along with them so the rows stay
        /// aligned.
        /// </summary>
        private void InnerRevisedTargetXML(XmlDocument SourceXMLdoc, XmlDocument TargetXMLdoc,
            string AliasItemName, string ContainerItemName)
        {
            string xPathAliasItem = "//Codeplug/BLOCK[@Name=\"" + AliasItemName + "\"]";

            string xPathContainerItem = "//Codeplug/BLOCK[@Name=\"" + ContainerItemName + "\"]";

            // The entries of record 0 of the alias block in each document; entry i in the source
            // is matched by key to some target entry.
            XmlNodeList sourceNodeList = SourceXMLdoc.SelectNodes(xPathAliasItem + "/BLOCK_RECORD[@Index=\"0\"]/LIST_ENTRY");

            XmlNodeList targetNodeList = TargetXMLdoc.SelectNodes(xPathAliasItem + "/BLOCK_RECORD[@Index=\"0\"]/LIST_ENTRY");

            XmlNodeList targetContainerNodelist;

            //special flow for two container items: OUTCAR text and inCar Text;
            if(AliasItemName.Equals("ZN_CHAN_PER_ASGN_TOP_DISPLAY_TXT_LIST") || AliasItemName.Equals("ZN_CHAN_PER_ASGN_FRONT_DISPLAY_TXT_LIST"))
            {
                // For these two alias items the container is paired through its record 0 list
                // entries; for all others it is paired through its block records.
                targetContainerNodelist = TargetXMLdoc.SelectNodes(xPathContainerItem + "/BLOCK_RECORD[@Index=\"0\"]/LIST_ENTRY");
            }
            else
            {
                targetContainerNodelist = TargetXMLdoc.SelectNodes(xPathContainerItem + "/BLOCK_RECORD");
            }

            

            var minCount = sourceNodeList.Count;

            // The three lists must have equal length, otherwise pairing by position is impossible.
            // A mismatch throws and stops the whole run.
            if (sourceNodeList.Count != targetNodeList.Count || targetNodeList.Count != targetContainerNodelist.Count)
            {
                throw new Exception("exception in RevisedTargetXML: sourceNodeList.Count != targetNodeList.Count || targetNodeList.Count != targetContainerNodelist.Count");

            }

            // With zero or one entry there is nothing to reorder.
            if (sourceNodeList.Count <= 1 || targetContainerNodelist.Count <= 1)
                return;

            if (targetNodeList.Count > targetContainerNodelist.Count) //odd case
            {
                minCount= targetContainerNodelist.Count;
            }

            // Synchronization blocks of the container are moved in step with it, unless they are
            // containers in the alias map themselves; those are reordered by their own map entry.
            // Blocks with one record or none are skipped.
            List<string> sbList = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).GetSynchronizationBlockList(this.productFamily, this.pba, ContainerItemName);

            List<XmlNodeList> sbNodeListList = new List<XmlNodeList>();
          

            if (sbList.Count > 0)
            {
                foreach (var sbName in sbList)
                {
                   
                    //if there is aliasItemMap entry, then the sb's container is already in the special sorting list;

                    AliasItemMap ai = aliasItemMap.Find(s => s.ContainerItemName == sbName);

                    if (ai == null)
                    {
                        var xPathOfSB = "//Codeplug/BLOCK[@Name=\"" + sbName + "\"]";

                        var sbNodelist = TargetXMLdoc.SelectNodes(xPathOfSB + "/BLOCK_RECORD");

                        if (sbNodelist.Count > 1)
                        {
                            sbNodeListList.Add(sbNodelist);
                        }
                    }
                    
                }
            }

            // Selection-style sort. For each source position i, target entries from i onward are
            // searched for the one whose first child's second attribute equals the source key, and
            // that entry is swapped into position i. For example, target keys [B,C,A] against
            // source [A,B,C]: i=0 swaps positions 0 and 2, giving [A,C,B]; i=1 swaps positions 1
            // and 2, giving [A,B,C]. A key with no match leaves its position unchanged.
            for (int i = 0; i < minCount; i++)
            {
                for (int j = i; j < minCount; j++)
                {
                    if (sourceNodeList[i].ChildNodes[0].Attributes[1].Value.Equals(
                        targetNodeList[j].ChildNodes[0].Attributes[1].Value))
                    {
                        // Already in place, so nothing moves.
                        if (i == j)
                            break;

                        InterChange(targetNodeList[i], targetNodeList[j]);

                        foreach(var sbNodeList in sbNodeListList)
                        {
                            // A synchronization block shorter than j+1 records is left unswapped
                            // for this pair.
                            if(sbNodeList.Count>j)
                            {
                                InterChange(sbNodeList[i], sbNodeList[j]);
                            }
                        }
                     

                        InterChange(targetContainerNodelist[i], targetContainerNodelist[j]);

                        break;
                    }
                }
            }
        }



        /// <summary>
        /// Writes the document into memory with indentation, then reads it back as UTF-8 text.
        /// </summary>
        private string XmlDocumentToString(XmlDocument doc)
        {
            string strRet = string.Empty;
            using (System.IO.MemoryStream outStream = new System.IO.MemoryStream())
            {
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(outStream, null);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                doc.Save(xmlTextWriter);
                System.IO.StreamReader sr = new System.IO.StreamReader(outStream, System.Text.Encoding.UTF8);
                // Writing left the stream at its end, so it is rewound before reading; otherwise
                // ReadToEnd would return an empty string.
                outStream.Position = 0;
                strRet = sr.ReadToEnd();
            }
            return strRet;
        }

        /// <summary>
        /// Only the children and text are swapped. Each node keeps its own attributes, such as
        /// Index, so positions stay numbered while the contents trade places.
        /// </summary>
        private void InterChange(XmlNode xNodeFirst, XmlNode xNodeLast)
        {
            string strTemp = xNodeFirst.InnerXml;
            xNodeFirst.InnerXml = xNodeLast.InnerXml;
            xNodeLast.InnerXml = strTemp;
        }

    

        /// <summary>
        /// Removes IshItemName differences whose old and new references point to equal content,
        /// because the reference indices can differ after compiling while the referenced data is
        /// the same.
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

            // The targetXML field is the compiled text before RevisedTargetXML reordered it, so
            // new indices are looked up in compiled order.
            XmlDocument SourceXMLdoc = new XmlDocument();
            SourceXMLdoc.LoadXml(sourceXML);
            XmlDocument TargetXMLdoc = new XmlDocument();
            TargetXMLdoc.LoadXml(targetXML);

            //sample:  Value = BL.Compile.Interface.IshItemName[38,29];
            int tempStrLen = "Value = BL.Compile.Interface.IshItemName".Length;

            foreach (XMLCompareResult resultItem in ResultList)
            {
                var wishToRemoveList = new List<DifferentDetail>();

                foreach (DifferentDetail differentDetailItem in resultItem.DifferentList)
                {
                    // Only differences where both sides are IshItemName references are examined;
                    // all other differences are kept.
                    if (differentDetailItem.OldValue.StartsWith("Value = BL.Compile.Interface.IshItemName") 
                        && differentDetailItem.NewValue.StartsWith("Value = BL.Compile.Interface.IshItemName"))
                    {
                        //decode the IshItemName[,]
                        string blockName;

                        // Removes the prefix, the '[' and the final character.
                        // "…IshItemName[38,29]" gives "38,29", which splits into 38 and 29. A
                        // non-numeric part makes Convert.ToInt32 throw.
                        string strOldIshItemName = differentDetailItem.OldValue.Substring(tempStrLen + 1, differentDetailItem.OldValue.Length - 2 - tempStrLen);
                        string strNewIshItemName = differentDetailItem.NewValue.Substring(tempStrLen + 1, differentDetailItem.NewValue.Length - 2 - tempStrLen);

                        string[] strOldIshSplitArray = strOldIshItemName.Split(new char[] { ',' });
                        string[] strNewIshSplitArray = strNewIshItemName.Split(new char[] { ',' });

                        // The first number is a block type, and only the old value's type is used.
                        // The second number is the record or list index, taken separately from old
                        // and new.
                        int oldIshIndex0 = Convert.ToInt32(strOldIshSplitArray[0]);
                        int oldIshIndex1 = Convert.ToInt32(strOldIshSplitArray[1]);
                        int newIshIndex1 = Convert.ToInt32(strNewIshSplitArray[1]);

                        // A type of 0 is not resolved, so such differences are kept.
                        if (oldIshIndex0 != 0)
                        {
                            blockName = ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).GetBlockNameByType(this.productFamily, this.pba, oldIshIndex0);


                            AliasItemMap ai=null;

                            ai = aliasItemMap.Find(s => s.ContainerItemName == blockName);

                            if (ai != null)
                            {
                                // For a container in the alias map, the referenced content is the
                                // FIELD under the alias block's list entry with that index. The
                                // difference is dropped only when exactly one such field exists on
                                // each side and their Value attributes are equal.
                                var xPathOfOldBraList = "//BLOCK[@Name=\"" + ai.AliasItemName + "\"]//LIST_ENTRY[@Index=\"" + oldIshIndex1 + "\"]/FIELD";
                                var xPathOfNewBraList = "//BLOCK[@Name=\"" + ai.AliasItemName + "\"]//LIST_ENTRY[@Index=\"" + newIshIndex1 + "\"]/FIELD";

                                XmlNodeList oldIshItemList = SourceXMLdoc.SelectNodes(xPathOfOldBraList);
                                XmlNodeList newIshItemList = TargetXMLdoc.SelectNodes(xPathOfNewBraList);

                                if ((oldIshItemList.Count != 0 || newIshItemList.Count != 0)
                                    && oldIshItemList.Count == newIshItemList.Count && newIshItemList.Count == 1
                                    && oldIshItemList[0].Attributes["Value"].Value.Equals(newIshItemList[0].Attributes["Value"].Value))
                                {
                                    wishToRemoveList.Add(differentDetailItem);
                                }
         
                            }
                            else
                            {
                                // For other blocks, the referenced content is the block record
                                // with that index. It is dropped only when exactly one record
                                // matches on each side and their inner XML is identical.
                                var xPathOfOldBraList = "//BLOCK[@Name=\"" + blockName + "\"]/BLOCK_RECORD[@Index=\"" + oldIshIndex1 + "\"]";
                                var xPathOfNewBraList = "//BLOCK[@Name=\"" + blockName + "\"]/BLOCK_RECORD[@Index=\"" + newIshIndex1 + "\"]";

                                XmlNodeList oldIshBraList = SourceXMLdoc.SelectNodes(xPathOfOldBraList);
                                XmlNodeList newIshBraList = TargetXMLdoc.SelectNodes(xPathOfNewBraList);

                                if ( oldIshBraList.Count == newIshBraList.Count && newIshBraList.Count == 1
                                    && oldIshBraList[0].InnerXml.Equals(newIshBraList[0].InnerXml))
                                {
                                    wishToRemoveList.Add(differentDetailItem);
                                }
                            }
                        }
                    }
                }

                // Removal is done after the inner loop because removing from DifferentList while
                // enumerating it would throw.
                foreach (DifferentDetail differentItem  in wishToRemoveList)
                {
                    resultItem.DifferentList.Remove(differentItem);
                }
            }

        }
        #endregion



        /// <summary>
        /// Serializes the PBA object through a temporary file into XML and replaces every Block
        /// PacketValue, stored as Base64, with hyphenated hex text.
        /// </summary>
        private XmlDocument ConvertPBA(PbaObject pba)
        {
            XDocument document = new XDocument();
            XmlSerializer formatter = new XmlSerializer(typeof(PbaObject));
            string tempFile = Path.GetTempFileName();

            using (Stream stream = new FileStream(tempFile, FileMode.Create))
            {
                formatter.Serialize(stream, pba);
            }

            document = XDocument.Load(tempFile);

            document.XPathSelectElements("PbaObject/Codeplug/Partition/Block/PacketValue").ToList().ForEach(s => s.Value = FromBase64Str(s.Value));

            XmlDocument outDocument = new XmlDocument();
            outDocument.LoadXml(document.ToString());
            return outDocument;
        }

        /// <summary>
        /// Decodes Base64 and formats the bytes as hex pairs; for example "AQI=" decodes to bytes 1
        /// and 2 and gives "01-02".
        /// </summary>
        private static string FromBase64Str(string base64Str)
        {
            return BitConverter.ToString(Convert.FromBase64String(base64Str));
        }
        #endregion
    }
}
