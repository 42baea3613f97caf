/*
 * Command that asks for an XML file path and exports the current document's DB node through the
 * operations factory. The result is serialized to the chosen file. It is enabled only while a
 * document is loaded.
 */
using BL.Core.Interface;
using BL.Operations;
using Client.Controller;
using System.Windows.Forms;
using UI.Lib;

namespace Client.Commands.CExport
{
    public class CmdExportDBNode:IMenuCommand
    {

        #region ICommand Members

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument != null)
            {
                return true;
            }


            return false;
        }

        public void DoAction(object arg)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();

            fileDialog.Filter = "XML File(*.xml)|*.xml";
            // RestoreDirectory makes the dialog put the process's current directory back after it
            // closes.
            fileDialog.RestoreDirectory = true;
            // Cancelling the dialog skips the export, so nothing is written.
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = fileDialog.FileName;
                // The export runs only after a path is chosen, and it reads the document at that
                // moment.
                var pairNode = ((IConstructorOperations)OperationFactory.Instance).ExportDBNodeFromDocument(PureUIControllerSingleTon.Instance.BLDocument);

                pairNode.Serialize(fileName);
            }

            

            
        }

        #endregion
    }
}
