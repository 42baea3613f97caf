/*
 * Menu command that adds records to the controller's current document through the test operations
 * factory's DeepAddEachTopSet with a count of 2, then reloads the UI from that same document.
 */
using Client.Controller;
using System.Windows;
using BL.OperationsForTest;
using BL.Core.Interface;

namespace Client.Commands.AFile
{
    public class CmdAddTo2Records : IMenuCommand
    {
        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
            BLOperationsForTest_Factory.SingleInstance.DeepAddEachTopSet(doc, 2);
            //after added, reload ui
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);
        }


        /// <summary>
        /// CanAction returns false both when no document is loaded and when it has no current
        /// configuration; DoAction does not repeat these checks.
        /// </summary>
        public bool CanAction()
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
            if (doc == null)
            {
                return false;
            }
            if (doc.CurConfiguration == null)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
