/*
 * Runs a compile round-trip test on a codeplug. A source document is built from the database for a
 * product family and either a codeplug version or an MVO, backed up, compiled to a PBA object,
 * reopened as a second document and compared field by field with the backup. When the source step
 * sets isDefaultCompare, the second document is backed up, compiled and reopened in turn, and the
 * third document is compared with that backup. Both result lists are filtered through the ignore
 * list and can be shown in modal windows. The three documents and two backups are instance state
 * that CleanResult releases.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Client.Controller;
using BL.Core.Interface;
using BL.Operations;
using BL.OperationsForTest;
using BL.Compile.Interface;
using BL.Core.Service;
using ASTRO.RadioFeatures.TestCaseHelper;
using System.Windows;
using BL.Operation.Test.IgnoreList;
using Client.Commands.AFile;

namespace Client.Commands.CompileTest
{
    /// <summary>
    /// When doing this test, please select product family firstly and select codeplug version seconly.
    /// </summary>
    public class CmdCompileDefaultCompareTest : IMenuCommand
    {
        /// <summary>
        /// The result of compare for one specific mvo
        /// </summary>
        public IList<CompareResult> CompileCompareResult { get;  set; }
        /// <summary>
        /// Filtered differences between the third document and the backup of the second; filled
        /// only in the second compare round.
        /// </summary>
        public IList<CompareResult> CompileCompareResult2 { get;  set; }
        /// <summary>
        /// Cleared in DoAction's finally block, so a version given to a constructor serves a single
        /// run.
        /// </summary>
        protected string CPVersion = "";
        protected bool checkInvalidField = true;

        private const string Field_LastModifiedDate = "LastModifiedDate";
        private IBLDocument doc1;
        private IBLDocument doc2;
        private IBLDocument doc3;
        private bool isDefaultCompare;
        /// <summary>
        /// When set, the source document is created for this MVO instead of for CPVersion alone.
        /// DoAction fills it from the source document if it is still null, and FilterCompareResult
        /// uses it to pick ignored fields. It is not reset between runs.
        /// </summary>
        private MVOEntry mvo = null;
        protected ProductFamily productFamily;         //used in auto test case.
        /// <summary>
        /// True only after the parameterless constructor, the only case in which DoAction may
        /// prompt for a version.
        /// </summary>
        protected bool selectCPVersion;
        /// <summary>
        /// Snapshot of the source document taken before compiling; the first compare runs against
        /// it.
        /// </summary>
        public DocumentBackUpResult backUpResult;
        public DocumentBackUpResult backUpResult2;

        #region For auto test case
        /// <summary>
        /// Destory the resource used by the auto test case.
        /// </summary>
        ~CmdCompileDefaultCompareTest()
        {
            // Runs CleanResult on the finalizer thread, disposing any documents still held.
            CleanResult();
        }

        /// <summary>
        /// Clean the resource used by auto test case. Let it can do the latter test case using the resource created by the front test case.
        /// </summary>
        public void CleanResult()
        {
            // Each member is nulled or cleared after release, so calling CleanResult repeatedly is
            // harmless; the nested catch blocks and DoAction's catch can both call it during one
            // failure.
            if (doc1 != null)
            {
                doc1.Dispose();
                doc1 = null;
            }
            if (doc2 != null)
            {
                doc2.Dispose();
                doc2 = null;
            }
            if (doc3 != null)
            {
                doc3.Dispose();
                doc3 = null;
            }
            if (backUpResult != null)
            {
                backUpResult.Clear();
                backUpResult = null;
            }
            if (backUpResult2 != null)
            {
                backUpResult2.Clear();
                backUpResult2 = null;
            }
            if (CompileCompareResult != null)
            {
                CompileCompareResult.Clear();
            }
            if (CompileCompareResult2 != null)
            {
                CompileCompareResult2.Clear();
            }
        }

        /// <summary>
        /// For auto test case.
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="cpVersion"></param>
        /// <param name="checkInvalidField"></param>
        public CmdCompileDefaultCompareTest(ProductFamily productFamily, string cpVersion, bool checkInvalidField)
        {
            this.CPVersion = cpVersion;
            this.productFamily = productFamily;
            this.checkInvalidField = checkInvalidField;
        }

        /// <summary>
        /// CPVersion is taken from the MVO, so the version stamped onto the source document matches
        /// it.
        /// </summary>
        public CmdCompileDefaultCompareTest(ProductFamily productFamily, MVOEntry mvo, bool checkInvalidField)
        {
            this.mvo = mvo;
            this.CPVersion = mvo.Version.ToString();
            this.productFamily = productFamily;
            this.checkInvalidField = checkInvalidField;
        }
        #endregion
        #region IMenuCommand
        public bool CanAction()
        {
            return true;
        }

        public CmdCompileDefaultCompareTest()
        {
            this.selectCPVersion = true;
        }

        public void DoAction(object arg)
        {
            bool showResult = true;
            string result;
            // A bool argument marks a non-interactive run: no dialogs are shown, and the value
            // decides whether result windows appear. Any other argument allows the product-family
            // and version prompts.
            if (arg is bool)
            {
                showResult = (bool)arg;
            }
            else
            {
                if (productFamily == ProductFamily.Invalid)
                {
                    SelectProductLine dialog = new SelectProductLine();
                    dialog.ShowDialog();
                    if (dialog.Result == DialogResult.Cancel)
                    {
                        return;
                    }
                    productFamily = dialog.CurProductFamily;
                }

                // Choosing a version drops any earlier MVO, so the source document is built from
                // the version.
                if (selectCPVersion && string.IsNullOrEmpty(CPVersion))
                {
                    SelectCPVersion selCPVersion = new SelectCPVersion(productFamily);
                    selCPVersion.ShowDialog();

                    if (selCPVersion.Result == DialogResult.Cancel)
                    {
                        return;
                    }

                    CPVersion = selCPVersion.SelectedCPVersion;
                    mvo = null;
                }
            }

            result = "Passed!";

            try
            {
                // Headless runs dispose every document held by the factory, while interactive runs
                // release only this command's own state from a previous run.
                if (!showResult)
                {
                    DocumentFactorySingleTon.Factory.DisposeAllDocument();
                }
                else
                {
                    CleanResult();
                }
                doc1 = PrepareCompareSource();

                if (doc1 != null)
                {
                    // For these families, the RI_APPVERS string field in the first child of the
                    // first configuration set's GeneralSettings node is overwritten with
                    // CPVersion; a missing node or field along the way skips the update.
                    if (productFamily == ProductFamily.CP200D
                        || productFamily == ProductFamily.DP2000
                        || productFamily == ProductFamily.PM400
                        || productFamily == ProductFamily.DP3000
                        || productFamily == ProductFamily.RDU)
                    {
                        INode updateNOde = doc1.ConfigurationSet[0].GetChild("GeneralSettings");
                        if (updateNOde != null)
                        {
                            IField codeplugVersionField = ((INodePath)updateNOde.Children[0]).GetField("RI_APPVERS");
                            if (codeplugVersionField != null)
                            {
                                (codeplugVersionField as IStrField).Value = this.CPVersion;
                            }
                        }
                    }

                    doc1.CodeplugVersion = CPVersion;
                    // The backup is taken after the version is stamped, so the stamped value is
                    // part of what the compiled document is compared against.
                    backUpResult = DocumentFactorySingleTon.Factory.DoBackUpDocument(doc1);

                    // For a version-based run the MVO is resolved here, because
                    // FilterCompareResult needs it.
                    if (mvo == null)
                    {
                        mvo = MVOProvider.SingleInstance.GetMVOEntryFromBLDocument(doc1);
                    }
                }
                else
                {
                    throw new Exception("doc1 != null  please check  doc1 = PrepareCompareSource() ");
                }

                doc2 = PrepareCompareTarget();
                if (doc2 != null)
                {
                    // For DP3000 and RDU, every RASDATA_RASKEY string field in the RASKeys records
                    // of the first Security record of the compiled document is set to a fixed
                    // value before comparing.
                    if (productFamily == ProductFamily.DP3000 || productFamily == ProductFamily.RDU)
                    {
                        IRecSet security = doc2.Root.GetRecSetOfTopLevel("Security");
                        if (security.TotalNum > 0)
                        {
                            IRecSet rasKeys = security[0].GetRecSetFromSelf("RASKeys");
                            if (rasKeys.TotalNum > 0)
                            {
                                foreach (IRecord rasKey in rasKeys)
                                {
                                    IStrField f = rasKey.GetField("RASDATA_RASKEY") as IStrField;
                                    if (f != null)
                                    {
                                        f.Value = "000000";
                                    }
                                }
                            }
                        }
                    }

                    // Keyed by assembly-qualified type name, each entry lists property names
                    // handed to CmpDocumentWithBackDataForCompile: AbsIndex for reference fields
                    // and TotalNum for record sets.
                    Dictionary<string, List<string>> exceptionListDic = new Dictionary<string, List<string>>
                    {
                        //for item id reference field
                        {typeof(IRefField).AssemblyQualifiedName ,new List<string> { "AbsIndex" }},
                        {typeof(IRecSet).AssemblyQualifiedName ,new List<string> { "TotalNum" }},
                    };

                    CompileCompareResult = FilterCompareResult(DocumentFactorySingleTon.Factory.CmpDocumentWithBackDataForCompile(doc2, backUpResult, exceptionListDic));

                    // With showResult false the differences are only kept in CompileCompareResult
                    // for the caller to read.
                    if (showResult)
                    {
                        ShowCompareResult();
                    }
                }
                else
                {
                    throw new Exception("null compare target document");
                }


                #region test for default compare
                // With this class's own PrepareCompareSource, isDefaultCompare becomes true once a
                // source document is built and is never reset, so every run that gets this far
                // also does the second round.
                if (isDefaultCompare)
                {
                    if (doc2 != null)
                    {
                        backUpResult2 = DocumentFactorySingleTon.Factory.DoBackUpDocument(doc2);
                    }
                    else
                    {
                        return;
                    }

                    // The third document is compiled from the second, so this round compares the
                    // output of one compile with the output of the next.
                    doc3 = PrepareCompareTarget2();
                    if (doc3 != null)
                    {
                        Dictionary<string, List<string>> exceptionListDic = new Dictionary<string, List<string>>
                    {
                        //for item id reference field
                        {typeof(IRefField).AssemblyQualifiedName ,new List<string> { "AbsIndex" }},
                        {typeof(IRecSet).AssemblyQualifiedName ,new List<string> { "TotalNum" }},
                    };

                        CompileCompareResult2 = FilterCompareResult(DocumentFactorySingleTon.Factory.CmpDocumentWithBackDataForCompile(doc3, backUpResult2, exceptionListDic));

                        if (showResult)
                        {
                            ShowCompareResult2();
                        }
                    }
                    else
                    {
                        throw new Exception("null compare target document");
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any failure releases the documents and is rethrown as a new exception whose
                // message carries the original message and stack trace text; the original
                // exception is not attached as its inner exception.
                result = "Failed! - " + e.Message;
                CleanResult();
                throw new Exception("DoAction got an Exception, pelease check this: " + result + "\n" + e.StackTrace);
            }
            finally
            {
                // Runs once the try block is entered, whether it succeeds or fails. The next run
                // therefore starts with family Invalid and an empty version and, if interactive,
                // prompts again. Cancelling a dialog returns before the try and leaves these
                // fields as they were.
                this.productFamily = ProductFamily.Invalid;
                this.CPVersion = string.Empty;
            }
        }

        /// <summary>
        /// Prepare the source for comparing: get the document which stands for the codeplug in database according to the productFamily & cpVersion.
        /// </summary>
        /// <returns>The code plug with default value</returns>
        protected virtual IBLDocument PrepareCompareSource()
        {
            IBLDocument sourceDoc = null;
            try
            {
                // An MVO takes precedence; otherwise CreateFullDocument builds from CPVersion
                // parsed as a BLVersion.
                if (mvo != null)
                {
                    sourceDoc = CmdOpenPBA.CreateFullDocumentWithMVO(productFamily, mvo);
                }
                else
                {
                    sourceDoc = CmdOpenPBA.CreateFullDocument(productFamily, (new BLVersion(CPVersion)));
                }

                // Set before the null check, but a null document throws right after, so any
                // successful return leaves isDefaultCompare true.
                isDefaultCompare = true;
                if (sourceDoc == null)
                    throw new Exception("Empty Comparing Source");
            }
            catch
            {
                // On failure the partly built document is disposed and all command state released
                // before the original exception is rethrown.
                if (sourceDoc != null) sourceDoc.Dispose();
                CleanResult();
                throw;
            }
            return sourceDoc;
        }

        /// <summary>
        /// Prepare the compare target document: chagne the source document to get the target document.
        /// </summary>
        /// <returns></returns>
        protected virtual IBLDocument PrepareCompareTarget()
        {
            Pritatro.Common.Communication.Pba.PbaObject targetPbaObject = null;

            try
            {
                // Compiles doc1, so it must run after PrepareCompareSource has set that field; the
                // resulting PBA object is opened as a new document for the same product family.
                targetPbaObject = ((BL.Operations.Interfaces.ICompileOperation)(BLOperationsForTest_Factory.SingleInstance)).Compile(doc1, true);
                if (targetPbaObject != null)
                {
                    return CmdOpenPBA.OpenPBA(targetPbaObject, productFamily);
                }
                else
                {
                    throw new Exception("exception in compile...");
                }
            }
            catch
            {
                // Releases all documents, doc1 included, before rethrowing; DoAction's catch then
                // calls CleanResult again with no further effect.
                CleanResult();
                throw;
            }
            finally
            {
                targetPbaObject = null;
            }
        }

        /// <summary>
        /// Prepare the target document: change doc2 then get doc3 use compiler.compile.
        /// </summary>
        /// <returns></returns>
        protected virtual IBLDocument PrepareCompareTarget2()
        {
            Pritatro.Common.Communication.Pba.PbaObject targetPbaObject = null;

            try
            {
                // Same steps as PrepareCompareTarget, but it compiles doc2 and so must run after
                // that document exists.
                targetPbaObject = ((BL.Operations.Interfaces.ICompileOperation)(BLOperationsForTest_Factory.SingleInstance)).Compile(doc2, true);
                if (targetPbaObject != null)
                {
                    return CmdOpenPBA.OpenPBA(targetPbaObject, productFamily);
                }
                else
                {
                    throw new Exception("exception in compile...");
                }
            }
            catch
            {
                CleanResult();
                throw;
            }
            finally
            {
                if (targetPbaObject != null)
                    targetPbaObject = null;
            }
            
        }

        /// <summary>
        /// Keeps results in order and drops those whose node name is on the ignore list for the
        /// current MVO; for example, three results of which one names an ignored field yield a list
        /// of two.
        /// </summary>
        private IList<CompareResult> FilterCompareResult(IList<CompareResult> compareResult)
        {
            IList<CompareResult> newCompareResult = new List<CompareResult>();

            foreach (CompareResult res in compareResult)
            {
                if (IgnoreListInterface.ShallIgnoreFieldForNewDefault(mvo, res.Node.Name))
                {
                    continue;
                }

                newCompareResult.Add(res);
            }

            return newCompareResult;
        }

        private void ShowCompareResult()
        {
            // Any exception from building or showing the window is swallowed, so a display problem
            // never fails the test; ShowDialog blocks until the window is closed.
            try
            {
                TestCaseHelperWindow tcNewWin = new TestCaseHelperWindow(true);
                tcNewWin.InitCompareResult(this.CompileCompareResult, false);
                tcNewWin.Owner = PureUIControllerSingleTon.Instance.MainWindow;
                tcNewWin.ShowDialog();
            }
            catch
            {
            }
        }

        private void ShowCompareResult2()
        {
            try
            {
                TestCaseHelperWindow tcNewWin = new TestCaseHelperWindow(true);
                tcNewWin.InitCompareResult(this.CompileCompareResult2, false);
                tcNewWin.Owner = PureUIControllerSingleTon.Instance.MainWindow;
                tcNewWin.ShowDialog();
            }
            catch
            {
            }
        }
        #endregion
    }
}
