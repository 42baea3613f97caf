/*
 * Imports a PBA or XPBA file through the feature operations' ImportPBA call and records whether it
 * succeeded. When its argument is null, DoAction asks the user for a product family and a file.
 * Otherwise it uses the file name and family set by a constructor or the setters. The outcome is
 * kept in Passed and ImportResult and reported by message box, written to a caller-supplied log
 * stream, or not reported, depending on the silent flag and on whether a stream was given.
 */
using System;
using System.Collections.Generic;
using Pritatro.Common.Communication.Pba;
using System.Windows.Forms;
using RMCBLL;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Client.Controller;
using System.IO;
using Client.Commands.AFile;

namespace Client.Commands.CompileTest
{
    public class CmdImportPBA : IMenuCommand
    {
        public bool Passed { get; set; }

        private ProductFamily productFamily = ProductFamily.Invalid;
        private string FileName = string.Empty;
        /// <summary>
        /// Owned by the caller: failure messages go through StreamWriters that are flushed but not
        /// disposed, because disposing one would also close this stream.
        /// </summary>
        private FileStream LogFileStream;
        private bool silent;
        private ResultOfImportPBA result;
        public ResultOfImportPBA ImportResult
        {
            get
            {
                return result;
            }
        }

        #region IMenuCommand

        public bool CanAction()
        {
            return true;
        }

        #endregion

        #region APIs for other tool och test case to import PBA
        /// <summary>
        /// only for xaml loading
        /// </summary>
        public CmdImportPBA() { }

        public CmdImportPBA(
            ProductFamily productFamily,
            FileStream LogFileStream,
            bool silent)
        {
            this.productFamily = productFamily;
            this.LogFileStream = LogFileStream;
            this.silent = silent;
        }

        /// <summary>
        /// Chains to the stream-taking constructor with no log stream, so a non-silent failure is
        /// shown in a message box.
        /// </summary>
        public CmdImportPBA(string pbaPath,
            ProductFamily productFamily,
            bool silent)
            : this(productFamily, null, silent)
        {
            this.silent = silent;
            this.FileName = pbaPath;
        }


        public void SetFileName(string FileName)
        {
            this.FileName = FileName;
        }

        public void SetProductFamily(ProductFamily productFamily)
        {
            this.productFamily = productFamily;
        }
        #endregion

        public void DoAction(object arg)
        {
            // Reset first, so a run that ends early, such as on a cancelled dialog or a missing
            // file, leaves Passed false and ImportResult null.
            result = null;
            this.Passed = false;

            // Any non-null argument skips the dialogs; its value is otherwise ignored.
            if (arg == null)
            {
                // For interactive
                SelectProductLine dialog = new SelectProductLine();
                dialog.ShowDialog();
                if (dialog.Result == DialogResult.Cancel) return;
                productFamily = dialog.CurProductFamily;

                OpenFileDialog opendlg = new OpenFileDialog();
                opendlg.InitialDirectory = @"..\..\Code\Platform\Compile\BL.Compile.Data\PBAFiles";
                opendlg.Filter = "PBA Files (*.pba)|*.pba|XPBA Files (*.xpba)|*.xpba";
                opendlg.Multiselect = false;
                opendlg.ShowDialog();

                // An empty FileName, as when the file dialog is cancelled, makes the rest of
                // DoAction a no-op.
                FileName = opendlg.FileName;
            }
            if (!string.IsNullOrEmpty(FileName))
            {
                // A path that does not exist is skipped with no message or log entry.
                if (System.IO.File.Exists(FileName))
                {
                    try
                    {
                        // The file is read into a device info and PBA object pair, and the import
                        // is run with no password required.
                        KeyValuePair<DeviceInfo, PbaObject> pbaDataFromXpba = CmdOpenPBA.GetXpbaData(FileName, productFamily);
                        PbaObject objOfPbaLoaded = pbaDataFromXpba.Value;
                        DeviceInfo devInfo = pbaDataFromXpba.Key;

                        ImportParameter parameters = new ImportParameter();
                        parameters.IsPasswordRequired = false;
                        result = RMCBLL.RMCBLLFactory.Get_FeatureOperations_SingleInstance().ImportPBA(objOfPbaLoaded, devInfo, parameters);

                        Passed = ValidateResult(result);
                        // A silent run never shows a message box and writes only failures, and
                        // only when a stream is present.
                        if (silent)
                        {
                            if (!Passed && LogFileStream != null)
                            {
                                StreamWriter writer = new StreamWriter(LogFileStream);
                                writer.Write("ImportPBA fail: " + "result is null" + "\nFileName:" + FileName + "\n");
                                writer.Flush();
                            }
                        }
                        else
                        {
                            // Without a log stream a failed validation throws, and the catch below
                            // turns it into a message box reading "ImportPBA fail: import
                            // failed."; with a stream, the failure is written there instead.
                            if (LogFileStream == null)
                            {
                                if (!Passed)
                                {
                                    throw new Exception("import failed.");
                                }
                                System.Windows.Forms.MessageBox.Show("ImportPBA done.");
                            }
                            else
                            {
                                if (!Passed)
                                {
                                    StreamWriter writer = new StreamWriter(LogFileStream);
                                    writer.Write("ImportPBA fail: " + "result is null" + "\nFileName:" + FileName + "\n");
                                    writer.Flush();
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions from reading, importing or validation are reported here with
                        // their message and the file name, under the same silent and stream rules,
                        // and are not rethrown.
                        if (silent)
                        {
                            if (LogFileStream != null)
                            {
                                StreamWriter writer = new StreamWriter(LogFileStream);
                                writer.Write("ImportPBA fail: " + e.Message + "\nFileName:" + FileName + "\n");
                                writer.Flush();
                            }
                        }
                        else
                        {
                            if (LogFileStream == null)
                            {
                                System.Windows.Forms.MessageBox.Show("ImportPBA fail: " + e.Message);
                            }
                            else
                            {
                                StreamWriter writer = new StreamWriter(LogFileStream);
                                writer.Write("ImportPBA fail: " + e.Message + "\nFileName:" + FileName + "\n");
                                writer.Flush();
                            }
                        }
                    }
                }
            }
            return;
        }

        private bool ValidateResult(ResultOfImportPBA result)
        {
            // Passes only when the radio key, the config column and its DB node are all present
            // and the import reported no invalid fields.
            return result.EMRadio.Key != null
 && result.ConfigColumn != null
 && result.ConfigColumn.DBNode != null
 && !result.HasInvalidFields;
        }
    }
}
