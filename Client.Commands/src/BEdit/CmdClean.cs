/*
 * Menu command that marks the loaded document clean and then refreshes the UI for the changed
 * document state; enabled only while a document exists.
 */
using UI.Lib;
using Client.Controller;

namespace Client.Commands.BEdit
{
    public class CmdClean : IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            // Runs before SetDocumentClean, so the focused field is saved before the document is
            // marked clean.
            Util.SaveFieldWithFocus();
            PureUIControllerSingleTon.Instance.BLDocument.SetDocumentClean();
            PureUIControllerSingleTon.Instance.RefreshUIPerDocChange();

        }

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
