/*
 * Menu command that compiles a copy of the loaded document into a PBA file picked in a save
 * dialog. DoAction asks for a codeplug version only when CPVersion is empty. It then clones the
 * document, attaches a test radio when the clone has no Radios node, reloads the UI with the
 * clone, stamps the version on it and hands it to the virtual Compile. CPVersion and productFamily
 * are instance fields that the finally block resets after every run, including a cancelled one.
 * CanAction enables the command only when a loaded document has a configuration set.
 */
#region using

using System;
using System.Windows.Forms;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonDefinition;
using Pritatro.CommonCPS.Server.EntityModel;

using Client.Controller;
using BL.Core.Interface;
using BL.Operations;
using BL.Operations.Interfaces;

using RFResourceRepository;
using BL.OperationsForTest;
using BL.OperationsForTest.Interfaces;
using UI.Lib;
using RFResourceRepository;

#endregion

namespace Client.Commands.AFile
{
    public class CmdCompile2PBA : IMenuCommand
    {

        #region IMenuCommand Members

        /// <summary>
        /// When this is non-empty as DoAction starts, the version dialog is skipped and this value
        /// is used instead.
        /// </summary>
        protected string CPVersion = string.Empty;

        protected Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily;

        public void DoAction(object arg)
        {
            try
            {
                productFamily = PureUIControllerSingleTon.Instance.BLDocument.ProductLine;
                SelectCPVersion selectCPVersion = null;
                // show dlg to enter CP version
                if (String.IsNullOrEmpty(CPVersion))
                {
                    selectCPVersion = new SelectCPVersion(productFamily);
                    selectCPVersion.ShowDialog();
                    // Cancel ends the command at once, but the finally block still resets both
                    // fields.
                    if (selectCPVersion.Result == DialogResult.Cancel)
                        return;

                    CPVersion = selectCPVersion.SelectedCPVersion;
                }

                SaveFileDialog dialog = new SaveFileDialog();
                this.InitSaveDialog(dialog);
                dialog.ShowDialog();

                String filePath = @"..\..\Code\Platform\Compile\BL.Compile.Data\PBAFiles\Mack_Test_H97TGD9PW1AN_902118-011792-5.pba";
                // An empty FileName, such as when the dialog is closed without choosing a file,
                // skips cloning and compiling entirely.
                if (!String.IsNullOrEmpty(dialog.FileName))
                {
                    filePath = dialog.FileName;
                    try
                    {
                        // To the clone document, so the origin doc will not be modified.
                        IBLDocument doc =
                            ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).CloneDocument(PureUIControllerSingleTon.Instance.BLDocument);

                        if (((INodePath)doc.Root).GetNode("Radios") == null)
                        {
                            doc = CmdOpenPBA.AttachTestRadio2Configuration(doc);
                        }
                        // The UI is reloaded with the clone, so afterwards the screen shows the
                        // copy, including any attached test radio, rather than the original
                        // document.
                        PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);
                        doc.CodeplugVersion = CPVersion;
                        Compile(doc, filePath);
                        MessageBox.Show(String.Format("Compile done on {0}", filePath));
                    }
                    catch (Exception ex)
                    {
                        // Any exception from cloning, attaching, reloading or compiling is
                        // reported in a message box and not rethrown.
                        MessageBox.Show("Compile failed. \n" + ex.Message);
                    }
                }
            }
            finally
            {
                productFamily = ProductFamily.NONE;
                CPVersion = String.Empty;
            }


        }

        protected virtual void InitSaveDialog(SaveFileDialog dialog)
        {
            dialog.InitialDirectory =
                @"..\..\Code\Platform\Compile\BL.Compile.Data\PBAFiles";
            dialog.Filter = "PBA Files (*.pba)|*.pba";
        }

        /// <summary>
        /// Compiles with the second argument set to true and serializes the result to outputPath;
        /// subclasses can override this to change how output is produced.
        /// </summary>
        public virtual void Compile(IBLDocument doc, string outputPath)
        {
            ((ICompileOperation)BLOperationsForTest_Factory.SingleInstance).Compile(doc, true).
                Serialize(outputPath);
        }

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;
            if (PureUIControllerSingleTon.Instance.BLDocument.ConfigurationSet != null)
                return true;
            return false;
        }

        #endregion

    }
}
