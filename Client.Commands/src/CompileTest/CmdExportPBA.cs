/*
 * Exports the PBA of one configuration node through RMCBLL's feature operations and records
 * whether the export passed. The constructor stores the node, the server radio/codeplug pair and
 * whether message boxes are shown. DoAction wraps the node in a Configuration entity, calls
 * ExportPBA, and sets Passed and Result. A finally block clears the node and resets the message
 * flag after every run, so an instance exports once per construction. CanAction checks the
 * document held by the UI controller, not the node used by DoAction.
 */
using System;
using System.Collections.Generic;

using Client.Controller;
using Pritatro.Common.Communication.Pba;
using Client.Commands.AFile;
using BL.Compile.Interface;
using BL.Core.Interface;

using Client.Commands.AEditCmd;

using BL.Core.Interface.EventCommands;
using System.Windows;
using Pritatro.Common.Communication;


using Pritatro.Common.CustomException;
using System.Windows.Forms;


using BL.OperationsForTest;

using Pritatro.CommonCPS.Server.CommonDBConstants;
using RMCBLL;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Client.Commands.CompileTest
{
    public class CmdExportPBA : IMenuCommand
    {
        protected ProductFamily productFamily;
        protected string CPVersion = string.Empty;

        public CmdExportPBA() { }
        /// <summary>
        /// When false, no message boxes are shown and DoAction returns right after computing
        /// passed.
        /// </summary>
        private bool export2File = true;
        ResultOfExportPBA result;
        DBNode input;
        KeyValuePair<Radio, Codeplug> EMRadioOnServer;
        /// <summary>
        /// Reset to false at the start of each run; it becomes true only when the export returned a
        /// result with no invalid fields and a PbaObject.
        /// </summary>
        bool passed;
        public bool Passed
        {
            get { return passed; }
        }
        public CmdExportPBA(DBNode _input, KeyValuePair<Radio, Codeplug> _EMRadioOnServer, bool _export2File)
        {
            this.input = _input;
            this.EMRadioOnServer = _EMRadioOnServer;
            this.export2File = _export2File;
        }

        public  void DoAction(object arg)
        {
            passed = false;
            result = null;
            try
            {
                // A second call on the same instance lands here, because the finally block of the
                // first call cleared input.
                if (this.input == null )
                {
                    throw new NotSupportedException("Exporting without a configuration node is not supported.");
                }
                try
                {

                   var configEM= new Pritatro.CommonCPS.Server.EntityModel.Configuration { DBNode = input };
                   result = RMCBLLFactory.Get_FeatureOperations_SingleInstance().ExportPBA(configEM,null, this.EMRadioOnServer);
                    // Example: a result whose HasInvalidFields is true leaves passed false even
                    // when its PbaObject is set.
                    passed = (result != null && !result.HasInvalidFields && result.PbaObject != null);
                    if (export2File == false)
                    {
                        // Returning here still runs the finally block, so state is reset in both
                        // modes.
                        return;
                    }
                    System.Windows.Forms.MessageBox.Show(passed ? "Export xpba done." : "Export xpba failed.");
                }
                catch (Exception ex)
                {
                    if (export2File)
                    {
                        System.Windows.Forms.MessageBox.Show("Export xpba failed. \n" + ex.Message);
                    }
                    // The exception is rethrown after the optional message, so callers see the
                    // failure and passed stays false.
                    throw;
                }


            }
            finally
            {
                // Runs after success, early return or exception alike; export2File returns to
                // true, so a later run shows messages again.
                this.input = null;
                this.productFamily = ProductFamily.None;
                this.CPVersion = string.Empty;
                export2File = true;
            }
        }

        /// <summary>
        /// Points the dialog at a relative PBA folder and limits it to .pba files; subclasses can
        /// override it.
        /// </summary>
        protected virtual void InitSaveDialog(SaveFileDialog dialog)
        {
            dialog.InitialDirectory = "..\\..\\Code\\Platform\\Compile\\BL.Compile.Data\\PBAFiles";
            dialog.Filter = "PBA Files (*.pba)|*.pba";
        }


        /// <summary>
        /// The current document must exist and carry both a ConfigurationSet and a RadioSet.
        /// </summary>
        public bool CanAction()
        {
            //1. Should open WOW/TRBO/Astro
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
            {
                return false;
            }

            //2. Must have ConfigurationSet
            if (PureUIControllerSingleTon.Instance.BLDocument.ConfigurationSet == null)
            {
                return false;
            }

            //3. Must have Radio Set
            if (PureUIControllerSingleTon.Instance.BLDocument.RadioSet == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Null until ExportPBA returns during a run, and reset to null at the start of each run.
        /// </summary>
        public ResultOfExportPBA Result
        {
            get { return result; }
        }
    }
}
