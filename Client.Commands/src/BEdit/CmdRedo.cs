/*
 * Redo menu command, enabled only when a document is loaded and reports it can redo; running it
 * redoes, then refreshes the UI.
 */
using Client.Controller;

namespace Client.Commands.BEdit
{
    public class CmdRedo : IMenuCommand
    {
        #region IMenuCommand Members
        public void DoAction(object arg)
        {
            // Relies on CanAction, because a null document throws here.
            PureUIControllerSingleTon.Instance.BLDocument.Redo();
            PureUIControllerSingleTon.Instance.RefreshUIPerDocChange();
        }

        public bool CanAction()
        {
            var doc = PureUIControllerSingleTon.Instance.BLDocument;
            if (doc == null)
            {
                return false;
            }
            return doc.CanRedo() ;
        }

        #endregion
    }
}
