/*
 * Runs a batch regression check over a folder tree of pba or xpba files and reports the outcome by
 * throwing when anything fails. Every file path under foldPath is collected once, unless a list
 * was given through SetFileList. Each file is compiled through one shared CmdImportPBA that logs
 * to importlog.txt under rootPath, then checked by the comparison commands. Per-file difference
 * logs are written into a copy of the source folder layout, and de-duplicated totals go to summary
 * files. Failed compiles, recorded differences or caught exceptions end the run with an exception,
 * so a normal return means the batch passed.
 */
using BL.Core.Interface;
using CommonUtility;
using Microsoft.Win32;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;


namespace Client.Commands.CompileTest
{
    /// <summary>
    /// this is only  for Auto test ,not used in cps ui
    /// </summary>
    public class CmdCompileAutoTest : Client.Controller.IMenuCommand
    {
		/// <summary>
        /// this is the CPS-WIN product line selected from CPS-UI
        /// </summary>
        protected ProductFamily productFamily;
		

        /// <summary>
        /// Static, so it is shared by every instance; the five-argument constructor replaces it for
        /// all of them, and it is handed to each CmdCompileCompareTestOnPBA created below.
        /// </summary>
        static CompareRawData _compareRawData;

        //List of pbafile
        private ArrayList Filelist = new ArrayList();
        /// <summary>
        /// Output folder for importlog.txt, the summary files and the mirrored per-file logs; it is
        /// created when missing.
        /// </summary>
        protected string rootPath = string.Empty;
        /// <summary>
        /// Folder that is scanned for input files; when it does not exist, both run methods ask for
        /// a folder through a dialog.
        /// </summary>
        protected string foldPath = string.Empty;

        protected bool checkInvalidField = true;

        /// <summary>
        /// use a list to get file name to be filtered out
        /// <example>
        /// name1,name2,name3
        /// </example>
        /// </summary>
        private string FilterList = string.Empty;
      
        /// <summary>
        /// Leaves foldPath and rootPath empty, so a run first prompts for the input folder.
        /// </summary>
        public CmdCompileAutoTest()
        {
           
        }

        public CmdCompileAutoTest(string rootPath, string foldPath, ProductFamily productFamily, bool checkInvalidField)
        {
            this.rootPath = rootPath;
            this.foldPath = foldPath;
            this.productFamily = productFamily;
            this.checkInvalidField = checkInvalidField;
        }

        /// <summary>
        /// Same as the four-argument constructor, but also replaces the static _compareRawData seen
        /// by all instances.
        /// </summary>
        public CmdCompileAutoTest(string rootPath, string foldPath, ProductFamily productFamily, bool checkInvalidField,CompareRawData compareRawData)
        {
            this.rootPath = rootPath;
            this.foldPath = foldPath;
            this.productFamily = productFamily;
            this.checkInvalidField = checkInvalidField;
            _compareRawData = compareRawData;

        }


        /// <summary>
        /// check whether the command can be actioned
        /// </summary>
        /// <returns>return true if the command can be actioned</returns>
        public bool CanAction()
        {
            return true;
        }

        /// <summary>
        /// Do the action of loading prodefines
        /// </summary>
        /// <param name="arg">defines the param of CmdImportPBA</param>
        public void DoAction(object arg)
        {
            // Only a boxed true makes a raw-data difference or a per-file exception abort the run
            // at once; null or any other value keeps going and collects the problems.
            bool throwException=false;
            if (arg is bool&&(bool)arg)
            {
                throwException = true;
            }

            // With no family chosen, SelectProductLine asks the user; cancelling ends the command
            // before any file or log is touched.
            if (this.productFamily == ProductFamily.Default)
            {
                SelectProductLine _product = new SelectProductLine();
                _product.ShowDialog();
                if (_product.Result == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
                this.productFamily = _product.CurProductFamily;              
            }


            if (this.productFamily== ProductFamily.TPG)
            {
                string config = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                FilterList = File.ReadAllText(config + "/XMLCompare/ASTRO/Filefilter.txt");
            }

            // Cancelling the dialog leaves foldPath unchanged, so an empty value returns here,
            // while a path that is set but missing falls through to the second existence check.
            if (!Directory.Exists(this.foldPath))
            {
                using (var fbd = new FolderBrowserDialog())
                {                   
                    
                    fbd.Description = "Please select a file path";                  
                    if (fbd.ShowDialog() == DialogResult.OK)
                    {
                        this.foldPath = fbd.SelectedPath;
                    }

                    if (this.foldPath == "")
                    {
                        return;
                    }
                }
            }

            if (!Directory.Exists(this.foldPath))
            {
                return;
            }

            // Files are gathered only while the list is empty, so a list from SetFileList is used
            // as given and a second run on the same instance reuses the first scan.
            if (Filelist.Count==0)
            {
                GetFiles(this.foldPath);
            }

            // rootPath must be supplied: with the default constructor it is empty, and creating a
            // directory from an empty path throws ArgumentException.
            string finalLogFileFolder = this.rootPath;
          
            if (!Directory.Exists(finalLogFileFolder))
            {
                Directory.CreateDirectory(finalLogFileFolder);
            }



            // FileMode.Create truncates an earlier importlog.txt; the one stream stays open for
            // every file's compile and the summary step.
            using (FileStream fs = new FileStream(finalLogFileFolder + "\\importlog.txt", FileMode.Create))
            {
                var cmdimport = new CmdImportPBA(this.productFamily, fs,true);

                //In case of Pass, Don't compare 

                IList<string> pbaTotalResultlist = new List<string>();
                IList<string> documentTotalResultlist = new List<string>();
                IList<string> decryptPbaTotalResultlist = new List<string>();
                // Set by failed compiles, invalid-field reports and raw-data differences; it
                // decides the exception at the end.
                bool hasDifferent = false;

                List<string> DiffPbaFileList = new List<string>();
                List<string> ExceptionFilelist = new List<string>();


                foreach (string file in Filelist)
                {
                    try
                    {
                       string _ext = Path.GetExtension(file);
                       string filename = Path.GetFileName(file);

                        // The skip list is split on commas and line breaks, blanks are dropped and
                        // each name trimmed. It is matched case-sensitively against the bare file
                        // name. The extension test is case-sensitive as well, so a file ending in
                        // ".PBA" is skipped.
                        if (this.FilterList.Split(new[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Contains(filename) //this file is on black list
                            || !_ext.Equals(".pba")) //extension is not pba
                        {
                            continue;
                        }
              

                        // Cuts foldPath from the front and the extension from the end, then puts
                        // rootPath in front. Example: foldPath "C:\in", file "C:\in\sub\x.pba"
                        // (length 15), rootPath "C:\out": Substring(5, 15-4-5 = 6) gives "\sub\x",
                        // so the base is "C:\out\sub\x". This relies on the file path starting
                        // with foldPath.
                        string crtLogFilePath = finalLogFileFolder + file.Substring(this.foldPath.Length, file.Length - _ext.Length - this.foldPath.Length);

                        // The text before the last backslash ("C:\out\sub" in the example) is
                        // created first, so the mirrored subfolder exists before any log is
                        // written into it.
                        if (!Directory.Exists(crtLogFilePath.Substring(0, crtLogFilePath.LastIndexOf("\\"))))
                        {
                            Directory.CreateDirectory(crtLogFilePath.Substring(0, crtLogFilePath.LastIndexOf("\\")));
                        }

                        string compareDocumentLogFilePath = crtLogFilePath + "_Document_Test.txt";
                        string comparePbaLogFilePath = crtLogFilePath + "_PBA_Test.txt";
                        string compareDecryptPbaLogFilePath = crtLogFilePath + "_PBA_Decrypt_Test.txt";
                  
                        //make a compile on *.pba
                        cmdimport.SetFileName(file);
                        // A failed compile counts as a difference and skips both comparisons and
                        // every per-file log for this file.
                        cmdimport.DoAction(true);

                        if (!cmdimport.Passed)
                        {
                            hasDifferent = true;
                            continue;
                        }

			            // Two separate checks run on the compiled file: CmdCompileCompareTestOnPBA
			            // fills the document, pba, decrypt and invalid-field results, and
			            // CmdCompileDefaultMVOCompareTest fills its own CompareResultlist and
			            // strResult.
			            var compareDocument = new CmdCompileCompareTestOnPBA(file, true, productFamily, true, null,_compareRawData, null);

                        compareDocument.DoAction(false);

                        var compareMVOandPBA = new CmdCompileDefaultMVOCompareTest(file, true, productFamily, null);
					    compareMVOandPBA.DoAction(false);

                        // A non-empty invalid-field report is saved next to the other logs and
                        // counts as a difference.
                        if (compareDocument.strInvalidFieldResult != string.Empty)
                        {
                            hasDifferent = true;
                            Result2File(crtLogFilePath + "_InvalidFieldResult.txt", compareDocument.strInvalidFieldResult);                              
                        }

                        // OutputDiff throws when CompileCompareResult is null; the catch below
                        // then records the file as an exception.
                        OutputDiff(compareDocumentLogFilePath, true, compareDocument.CompileCompareResult,"CmdCompileCompareTestOnPBA.CompileCompareResult");                       

                        // These two logs are written for every compiled file, even when empty,
                        // with the producing member's name as the first line.
                        Result2File(comparePbaLogFilePath, compareDocument.strResult, "CmdCompileCompareTestOnPBA.strResult");
                        Result2File(compareDecryptPbaLogFilePath, compareDocument.CompareDecryptResult, "CmdCompileCompareTestOnPBA.CompareDecryptResult");

                        // If throwException is set, the throw below is caught by this loop's own
                        // catch, which records the file and throws again with the path added.
                        if (compareMVOandPBA.CompareResultlist.Count != 0)
                        {
                            Result2File(crtLogFilePath + "_MVOPBATestException.cmnt.txt", filename + "  have  raw data diff \r\n" + compareMVOandPBA.strResult,
                                "CmdCompileDefaultMVOCompareTest.strResult");
                            hasDifferent = true;
                            if (throwException)
                            {
                                throw new Exception(filename + "  have  raw data diff \r\n" + compareMVOandPBA.strResult);
                            }
                           
                        }

                        // A file is listed in DiffPBAFileList when any of the four lists is
                        // non-empty. In this method only the MVO list also sets hasDifferent, so
                        // results found only by CmdCompileCompareTestOnPBA are logged without
                        // failing the run on their own.
                        if (compareDocument.CompileCompareResult.Count != 0
                            || compareDocument.CompareDecryptResultList.Count != 0
                            || compareDocument.CompareResultlist.Count != 0
                            || compareMVOandPBA.CompareResultlist.Count != 0
                            )
                        {
                            DiffPbaFileList.Add(file + "\n");
                        }

                        // Totals keep each distinct line once, so the same difference text from
                        // several files is counted a single time.
                        MergeResultList(pbaTotalResultlist, compareDocument.CompareResultlist);
                        MergeResultList(decryptPbaTotalResultlist, compareDocument.CompareDecryptResultList);
                        // documentTotalResultlist collects the MVO comparison lines and is written
                        // to the MVOPBATestTotal file.
                        MergeResultList(documentTotalResultlist, compareMVOandPBA.CompareResultlist);                        
                    }
                    catch (Exception e)
                    {
                        // The stack trace is kept with the path; when throwException is false the
                        // loop moves on to the next file.
                        ExceptionFilelist.Add(file+"\n"+"ExceptionMSG: "+e.ToString());

                        if (throwException)
                        {
                            throw new Exception(file + "\n" + "ExceptionMSG: " + e.ToString());
                        }                        
                    }
                }

                //create a log file for above compare results

                string comparePbaTotalLogFilePath = finalLogFileFolder + "\\CmdCompileCompareTestOnPBA_PBATestTotal.cmnt.txt";
                string compareMVOPbaTotalLogFilePath = finalLogFileFolder + "\\CmdCompileDefaultMVOCompareTest_MVOPBATestTotal.cmnt.txt";
                string compareDecryptPbaTotalLogFilePath = finalLogFileFolder + "\\CmdCompileCompareTestOnPBA_DecryptPBATestTotal.cmnt.txt";
                string diffPbaFileListLogFilePath = finalLogFileFolder + "\\DiffPBAFileList.cmnt.txt";

                string exceptionFilelistLogFilePath = finalLogFileFolder + "\\ExceptionFilelist.cmnt.txt";

                // The summary files are always written, even when empty. Because the header is
                // null, each file starts with an empty line and then the count line from
                // FormatResult.
                Result2File(comparePbaTotalLogFilePath, FormatResult(pbaTotalResultlist), null);
                Result2File(compareDecryptPbaTotalLogFilePath, FormatResult(decryptPbaTotalResultlist), null);
                Result2File(compareMVOPbaTotalLogFilePath, FormatResult(documentTotalResultlist), null);
                Result2File(diffPbaFileListLogFilePath, FormatResult(DiffPbaFileList), null);
                Result2File(exceptionFilelistLogFilePath, FormatResult(ExceptionFilelist), null);

                // Exceptions collected while throwException was false still fail the whole run
                // here.
                if (hasDifferent|| ExceptionFilelist.Count > 0)
                {
                    throw new Exception("there is  some pba files   have data diff or have Exceptionsp, please see  importlog.txt、ExceptionFilelist.cmnt.txt 、 *_InvalidFieldResult.txt 、*_MVOPBATestException.cmnt.txt \r\n");
                }
            }
        }

        /// <summary>
        /// Do the action of loading prodefines
        /// </summary>
        /// <param name="arg">defines the param of CmdImportPBA</param>
        public void DoActionForXpba(object arg)
        {
            // Folder selection and one-time scanning work as in DoAction. There is no product-line
            // dialog and no skip list, and no exception is rethrown before the end.
            if (!Directory.Exists(this.foldPath))
            {
                using (var fbd = new FolderBrowserDialog())
                {

                    fbd.Description = "Please select a file path";
                    if (fbd.ShowDialog() == DialogResult.OK)
                    {
                        this.foldPath = fbd.SelectedPath;
                    }

                    if (this.foldPath == "")
                    {
                        return;
                    }
                }
            }

            if (!Directory.Exists(this.foldPath))
            {
                return;
            }

            if (Filelist.Count == 0)
            {
                GetFiles(this.foldPath);
            }

            string finalLogFileFolder = this.rootPath;

            if (!Directory.Exists(finalLogFileFolder))
            {
                Directory.CreateDirectory(finalLogFileFolder);
            }

            using (FileStream fs = new FileStream(finalLogFileFolder + "\\importlog.txt", FileMode.Create))
            {
                var cmdimport = new CmdImportPBA(this.productFamily, fs, true);

                //In case of Pass, Don't compare 
                IList<string> pbaTotalResultlist = new List<string>();
                IList<string> decryptPbaTotalResultlist = new List<string>();
                bool hasDifferent = false;

                List<string> DiffPbaFileList = new List<string>();
                List<string> ExceptionFilelist = new List<string>();
                List<string> ExtremlyLarge = new List<string>();



                //Get Xpba file from folder
                foreach (string file in Filelist)
                {
                    try
                    {
                        string _ext = Path.GetExtension(file);

                        // Unlike DoAction, the extension test ignores case, so ".xpba" and ".XPBA"
                        // both pass; every other file is skipped without a log entry.
                        if (!_ext.ToUpper().Equals(".XPBA"))
                        {
                            continue;
                        }

                        // Get product Family
                        productFamily = GetProductFamilyFromXpbaFile(file);
                        cmdimport.SetProductFamily(productFamily);

                        //make a compile on *.pba
                        cmdimport.SetFileName(file);
                        cmdimport.DoAction(true);

                        if (!cmdimport.Passed)
                        {
                            hasDifferent = true;
                            continue;
                        }

                        // Only the document comparison runs for xpba files; no MVO comparison is
                        // made.
                        var compareDocument = new CmdCompileCompareTestOnPBA(file, true, productFamily, true, null,_compareRawData, null);
                        compareDocument.DoAction(false);

                        // The log base path is built as in DoAction, but only after compile and
                        // compare, so a file that fails either step gets no mirrored folder.
                        string crtLogFilePath = finalLogFileFolder + file.Substring(this.foldPath.Length, file.Length - _ext.Length - this.foldPath.Length);
                        if (!Directory.Exists(crtLogFilePath.Substring(0, crtLogFilePath.LastIndexOf("\\"))))
                        {
                            Directory.CreateDirectory(crtLogFilePath.Substring(0, crtLogFilePath.LastIndexOf("\\")));
                        }

                        string compareDocumentLogFilePath = crtLogFilePath + "_Document_Test.txt";
                        string comparePbaLogFilePath = crtLogFilePath + "_PBA_Test.txt";
                        string compareDecryptPbaLogFilePath = crtLogFilePath + "_PBA_Decrypt_Test.txt";

                        if (compareDocument.strInvalidFieldResult != string.Empty)
                        {
                            Result2File(crtLogFilePath + "_InvalidFieldResult.txt", compareDocument.strInvalidFieldResult);

                            hasDifferent = true;
                        }

				        OutputDiff(compareDocumentLogFilePath, true, compareDocument.CompileCompareResult,"CmdCompileCompareTestOnPBA.CompileCompareResult");

                        Result2File(comparePbaLogFilePath, compareDocument.strResult, "CmdCompileCompareTestOnPBA.strResult");
                        Result2File(compareDecryptPbaLogFilePath, compareDocument.CompareDecryptResult, "CmdCompileCompareTestOnPBA.CompareDecryptResult");


                        // Here any of the three lists marks the run as different, and the file is
                        // listed in DiffPBAFileList.
                        if (compareDocument.CompileCompareResult.Count != 0
                            || compareDocument.CompareDecryptResultList.Count != 0
                            || compareDocument.CompareResultlist.Count != 0
                            )
                        {
                            DiffPbaFileList.Add(file + "\n");
                            hasDifferent = true;
                        }

                        MergeResultList(pbaTotalResultlist, compareDocument.CompareResultlist);
                        MergeResultList(decryptPbaTotalResultlist, compareDocument.CompareDecryptResultList);

                    }
                    catch (Exception e)
                    {
                        // Exceptions are never rethrown per file; they only fail the run at the
                        // end.
                        ExceptionFilelist.Add(file + "\nExceptionMSG: " + e.ToString());
                    }
                }

                //create a log file for above compare results

                string comparePbaTotalLogFilePath = finalLogFileFolder + "\\PBATestTotal.cmnt.txt";
                string compareDecryptPbaTotalLogFilePath = finalLogFileFolder + "\\DecryptPBATestTotal.cmnt.txt";
                string diffPbaFileListLogFilePath = finalLogFileFolder + "\\DiffPBAFileList.cmnt.txt";



                string exceptionFilelistLogFilePath = finalLogFileFolder + "\\ExceptionFilelist.cmnt.txt";
                string largefileListLogFilePath = finalLogFileFolder + "\\largefileList.cmnt.txt";

                // With no header argument, Result2File uses its null default, so each summary
                // starts with an empty line.
                Result2File(comparePbaTotalLogFilePath, FormatResult(pbaTotalResultlist));
                Result2File(compareDecryptPbaTotalLogFilePath, FormatResult(decryptPbaTotalResultlist));
                Result2File(diffPbaFileListLogFilePath, FormatResult(DiffPbaFileList));

                Result2File(exceptionFilelistLogFilePath, FormatResult(ExceptionFilelist));
                Result2File(largefileListLogFilePath, FormatResult(ExtremlyLarge), null);

                // The run also fails when either merged total holds lines.
                if (hasDifferent ||  ExceptionFilelist.Count > 0 || decryptPbaTotalResultlist.Count > 0 || pbaTotalResultlist.Count > 0)
                {
                    throw new Exception("there is  some pba files   have  raw data diff or have Exceptionsp, please see importlog.txt、" +
                        " ExceptionFilelist.cmnt.txt and other log files  \r\n");
                }
            }
        }


        /// <summary>
        /// A non-empty list makes both run methods skip scanning. They still need foldPath to
        /// exist, and they build log paths by cutting foldPath's length from each entry, so every
        /// entry must start with foldPath.
        /// </summary>
        public void SetFileList(ArrayList filelist)
        {
            this.Filelist = filelist;
        }

        /// <summary>
        /// Example: ["a", "b"] gives "The total count :2\na\r\nb\r\n". Entries that already end in
        /// "\n", such as the DiffPbaFileList items, are followed by an extra blank line.
        /// </summary>
        private string FormatResult(IList<string> TotalResultList)
        {
            string totalResult = "The total count :" + TotalResultList.Count + "\n";

            foreach (string stritem in TotalResultList)
            {              
                totalResult += stritem + "\r\n";              
            }

            return totalResult;
        }

        /// <summary>
        /// Adds in first-seen order and skips exact string duplicates. Example: total ["x"] merged
        /// with ["x", "y", "y"] becomes ["x", "y"]. Each Contains check scans the whole list.
        /// </summary>
        private void MergeResultList(IList<string> TotalResultList, IList<string> CompareResultlist)
        {
            foreach (string stritem in CompareResultlist)
            {  
               if (!TotalResultList.Contains(stritem))
                   {
                        TotalResultList.Add(stritem);
                   }           
            }      
        }

        /// <summary>
        /// Overwrites the file each time; a null header writes an empty first line.
        /// </summary>
        private void Result2File(string logFilePath, string strResult,string header=null)
        {
            File.WriteAllText(logFilePath, header+"\n"+strResult);
        }


        /// <summary>
        /// Walks depth-first: a folder's own files are added before those of its subfolders,
        /// recursively. It keeps every file whatever its extension and appends without clearing,
        /// because filtering happens in the run loops.
        /// </summary>
        private void GetFiles(string foldPath)
        {
            DirectoryInfo di = new DirectoryInfo(foldPath);
            FileInfo[] fiArr = di.GetFiles();

            foreach (System.IO.FileInfo f in fiArr)
            {
                Filelist.Add(f.FullName);
            }

            string[] dirs = Directory.GetDirectories(foldPath);

            foreach (string dir in dirs)
            {
                GetFiles(dir);
            }
        }

        /// <summary>
        /// Output the different nodes with the values, which are from the two documents in the src project.
        /// </summary> 
        /// <param name="isPreciseComparison">Supply true if we need to compare the precision-lossing elements (float, decimal and reference) precisely, else false.</param>
        public static void OutputDiff(string logFilePath, bool isPreciseComparison, IList<CompareResult> res, string header)
        {

            // A null result list is reported with the log path; an empty list still writes a file
            // holding only the header.
            if (res == null)
            {
                throw new Exception("the IList<CompareResult>  is empty , please test this file Individually  filepath =" + logFilePath);
            }

            // The listener is added to the process-wide Trace.Listeners. While it is attached, any
            // Trace output in the process also reaches this file, and these lines also reach every
            // other registered listener.
            using (StreamWriter writer = new StreamWriter(logFilePath, false))
            {
                TextWriterTraceListener txtListener = new TextWriterTraceListener(writer);
                Trace.Listeners.Add(txtListener);
                try
                {

                Trace.WriteLine(header+"\n");

                foreach (CompareResult item in res)
                {
                    // A node's full name is printed once, just before its first changed property;
                    // a node with no changes writes nothing.
                    bool hasOutputNodeName = false;

                    foreach (string key in item.NewValues.Keys)
                    {
                        bool isChanged = false;

                        // if getting all values is successful.
                        if (item.NewValues[key] != null && item.OldValues[key] != null)
                        {
                            // consider if the element is one of {float, decimal and others (sorted in ranks)} (float < decimal < others)  and the property is {"StrValue" or "Value"} = "StrValue" > "Value". 
                            if (item.Node is IDecimalField && (key == "StrValue" || key == "Value"))
                            {
                                // StrValue is parsed with the invariant culture and Value with the
                                // current culture. The comparison is numeric, so "1.50" and "1.5"
                                // are equal. Text that is not a number makes Decimal.Parse throw a
                                // FormatException.
                                if (key == "StrValue")
                                {
                                    if (Decimal.Parse(item.OldValues[key].ToString(), CultureInfo.InvariantCulture) != Decimal.Parse(item.NewValues[key].ToString(), CultureInfo.InvariantCulture))
                                    {
                                        isChanged = true;
                                    }
                                }
                                else
                                {
                                    if (Decimal.Parse(item.OldValues[key].ToString()) != Decimal.Parse(item.NewValues[key].ToString()))
                                    {
                                        isChanged = true;
                                    }
                                }
                            }
                            else if (item.Node is IRefField && (key == "StrValue" || key == "Value") && item.NewValues[key].ToString().IsUnqiueRecordIdentifier())
                            {
                                // When the new reference value passes IsUnqiueRecordIdentifier,
                                // only the old value's kind matters: two different identifiers
                                // count as equal, and a non-identifier old value counts as a
                                // change.
                                if (!item.OldValues[key].ToString().IsUnqiueRecordIdentifier()) isChanged = true;
                            }
                            else
                            {
                                // Any other property is compared by exact string text.
                                if (item.OldValues[key].ToString() != item.NewValues[key].ToString())
                                {
                                    isChanged = true;
                                }
                            }
                        }
                        else if (item.NewValues[key] == null && item.OldValues[key] == null)
                        {
                            // Both null counts as unchanged; exactly one null, handled in the
                            // branch below, counts as a change.
                            isChanged = false;
                        }
                        else
                        {
                            isChanged = true;
                        }

                        if (isChanged)
                        {
                            if (!hasOutputNodeName)
                            {
                                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "Field Full Name={0}", item.Node.FullName));
                                hasOutputNodeName = true;
                            }

                                // Each changed property is written indented under its node, with
                                // the old value before the new one.
                                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture,"    Property Name={0},OldValue={1},NewValue={2}", key, item.OldValues[key], item.NewValues[key]));
                        }
                    }
                }


                }
                finally
                {
                // The listener is flushed before removal, so buffered lines reach the writer
                // before the using block disposes it.
                txtListener.Flush();
                Trace.Listeners.Remove(txtListener);
                }
            }
        }

        /// <summary>
        ///  get the product family from an xpba file
        /// </summary>
        /// <param name="fileName"> xpba file path</param>
        /// <returns>product</returns>
        public static ProductFamily GetProductFamilyFromXpbaFile(string fileName)
        {
            // Throws for any extension other than .xpba (ignoring case) and for content that fails
            // the IsPbaPlus_enhanced check. Otherwise the whole file is read into memory and
            // decoded by CombineTool. The second decoded part is deserialized as device info, and
            // its Family is mapped to ProductFamily.
            if (Path.GetExtension(fileName).Equals(".xpba", StringComparison.OrdinalIgnoreCase))
            {
                // Convert File to Byte[]
                var xpbaData = File.ReadAllBytes(fileName);

                // Check if it is enhanced 2.0 xPBA file
                if (Pritatro.Common.CommonLib.CombineTool.IsPbaPlus_enhanced(xpbaData))
                {
                    // Decode bytes to 2 parts byte arrays
                    var dataArray = Pritatro.Common.CommonLib.CombineTool.Decode(xpbaData);

                    // Get Device Info from byte[] 
                    var deviceInfo = (Pritatro.Common.Communication.CommonUtil.DeviceInfo)Pritatro.Common.CommonLib.CombineTool.ByteArrayToObject(dataArray[1]);

                    // Product Family Type
                    return deviceInfo.Family.FromCCCProductFamily();
                }
                else
                {
                    // Invalid xPBA file
                    throw new Exception("invalid xpba Data");
                }
            }
            else
            {
                // File extension is invalid
                throw new Exception("invalid file name");
            }
        }



    }
}
