/*
 * Loads a document from a snapshot XML file chosen by the user, starts editing it through
 * BeginEditDocument, and reloads the UI with it. A null document shows a failure message and the
 * UI is not reloaded.
 */
using Client.Controller;
using System.Windows.Forms;
using BL.OperationsForTest;
using BL.Core.Interface;

namespace Client.Commands.AFile
{
    public class CmdOpenSnapshot : IMenuCommand
    {
        public void DoAction(object arg)
        {
            OpenFileDialog openFileDia = new OpenFileDialog();
            openFileDia.Filter = "XML File(*.xml)|*.xml";
            openFileDia.RestoreDirectory = true;
            // Any result other than OK, including closing the dialog, ends the command with
            // nothing loaded.
            if (openFileDia.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string fullname = openFileDia.FileName;
            IBLDocument doc = BLOperationsForTest_Factory.SingleInstance.OpenSnapshot(fullname);
            BLOperationsForTest_Factory.SingleInstance.BeginEditDocument(doc);
            if (doc == null)
            {
                System.Windows.Forms.MessageBox.Show("Open snapshot failed.");
                return;
            }
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);
        }


        public bool CanAction()
        {
            return true;
        }
    }
}
