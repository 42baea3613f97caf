/*
 * Exports a codeplug layout to an XML file the user picks. DoAction fills in a missing product
 * family or version through selection dialogs. It then loads the layout, either for a specific MVO
 * identifier through the compile metadata service or by family and version through a local
 * CPLayoutManager, and serializes it with XmlSerializeToFile. The version field is cleared after
 * every run that reaches the try block, so an instance keeps its product family but asks for the
 * version again next time.
 */
using System;
using Client.Controller;
using Pritatro.CommonCPS.Common.CommonUtility;
using BL.Compile.Interface;
using BL.Compile.Service;
using BL.Compile.Data;
using BL.Compile.Metadata.Service;
using System.Windows;
using System.Windows.Forms;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.CExport
{
    public class CmdExportCPLayout : IMenuCommand
    {
        private string version = string.Empty;
        private ProductFamily productFamily;
        private string MVOID = string.Empty;
        private CPLayoutManager myCPLayoutManager = new CPLayoutManager();
        private bool isAutoTest;

        public CmdExportCPLayout()
        {
            
        }

        /// <summary>
        /// Values given here skip the matching dialogs in DoAction; an empty version or a family of
        /// Invalid still brings up the prompt.
        /// </summary>
        public CmdExportCPLayout(ProductFamily productFamily, string version, string MVOID, bool isAutoTest)
        {
            this.version = version;
            this.productFamily = productFamily;
            this.MVOID = MVOID;
            this.isAutoTest = isAutoTest;
        }

        #region IMenuCommand
        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            // With isAutoTest set, DoAction does nothing at all.
            if (!isAutoTest)
            {

                try
                {
                    if (productFamily == ProductFamily.Invalid)
                    {
                        SelectProductLine dialog = new SelectProductLine();
                        dialog.ShowDialog();
                        if (dialog.Result == System.Windows.Forms.DialogResult.Cancel)
                        {
                            return;
                        }
                        this.productFamily = dialog.CurProductFamily;
                    }

                    if (version == string.Empty)
                    {
                        SelectCPVersion selVersion = new SelectCPVersion(this.productFamily);
                        selVersion.ShowDialog();
                        if (selVersion.Result == System.Windows.Forms.DialogResult.Cancel)
                        {
                            return;
                        }
                        this.version = selVersion.SelectedCPVersion;
                    }


                    CPLayout myCPLayout = null;
                    // A non-empty MVOID selects the metadata-service lookup; otherwise the layout
                    // is loaded by family and version alone.
                    if (MVOID != string.Empty)
                    {
                        myCPLayout = CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(productFamily, version, MVOID);
                    }
                    else
                    {
                        myCPLayout = myCPLayoutManager.LoadCPLayout(productFamily, version);
                    }

                    Microsoft.Win32.SaveFileDialog opendlg = new Microsoft.Win32.SaveFileDialog();
                    opendlg.Filter = "XML Files (*.xml)|*.xml";
                    opendlg.ShowDialog();

                    // An empty FileName means no file was chosen in the save dialog, so nothing is
                    // written, but the completion message below is still shown.
                    if (!string.IsNullOrEmpty(opendlg.FileName))
                    {
                        ObjectSeralizeUtility.XmlSerializeToFile(opendlg.FileName, myCPLayout);
                    }

                    System.Windows.MessageBox.Show("ExportCPLayout done. \n" + "  productFamily = " + productFamily + ", vertion = " + version);

                }
                catch (Exception ex)
                {
                    // Any failure from the dialogs, the load or the serialization is rethrown
                    // wrapped, with the original as its inner exception.
                    throw new Exception("ExportCPLayout failed", ex);
                }
                finally
                {
                    // Runs on success, on a cancelled dialog inside the try and on failure alike,
                    // so the next DoAction shows the version dialog again.
                    version = string.Empty;
                }
            }
        }
        #endregion
    }
}
