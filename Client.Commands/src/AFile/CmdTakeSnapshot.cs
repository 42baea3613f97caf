/*
 * Saves the current document as a snapshot XML file at a path the user picks; the command is
 * enabled, and acts, only while the controller holds a document.
 */
using Client.Controller;
using System.Windows.Forms;
using BL.Core.Interface;
using BL.OperationsForTest;
using BL.Operations.Interfaces;
using BL.OperationsForTest.Interfaces;

namespace Client.Commands.AFile
{
    public class CmdTakeSnapshot : IMenuCommand
    {
        public void DoAction(object arg)
        {
            if (PureUIControllerSingleTon.Instance.BLDocument != null)
            {
                SaveFileDialog saveFileDia = new SaveFileDialog();
                saveFileDia.Filter = "XML File(*.xml)|*.xml";
                saveFileDia.RestoreDirectory = true;
                if (saveFileDia.ShowDialog() == DialogResult.OK)
                {
                    string fullname = saveFileDia.FileName;
                    // SaveFileDialog asks before overwriting an existing file by default, so the
                    // path given to AddSnapshot is either new or one the user confirmed.
                    BLOperationsForTest_Factory.SingleInstance.AddSnapshot(PureUIControllerSingleTon.Instance.BLDocument, fullname, true);
                }
            }
        }


        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument != null)
            {
                return true;
            }
            return false;
        }
    }
}
