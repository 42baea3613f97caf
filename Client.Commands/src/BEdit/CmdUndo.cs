/*
 * Undo menu command, enabled when a document is loaded and can undo; running it calls the
 * document's undo-all operation, not a single step, then refreshes the UI.
 */
using Client.Controller;

namespace Client.Commands.BEdit
{
    public class CmdUndo : IMenuCommand
    {
        #region IMenuCommand Members
        public void DoAction(object arg)
        {
            PureUIControllerSingleTon.Instance.BLDocument.UndoAllOperations();
            PureUIControllerSingleTon.Instance.RefreshUIPerDocChange();
        }

        public bool CanAction()
        {
            var doc = PureUIControllerSingleTon.Instance.BLDocument;
            if (doc == null)
            {
                return false;
            }
            return doc.CanUndo();
        }
        #endregion
    }
}
