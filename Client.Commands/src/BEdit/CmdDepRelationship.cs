/*
 * Menu command that builds a dependency report for the loaded document, narrowed to the currently
 * selected record set, and shows the text in a result window owned by the main window. The command
 * is enabled only while a document exists.
 */
using System.Text;

using Client.Controller;

namespace Client.Commands.BEdit
{
    public class CmdDepRelationship : IMenuCommand
    {
        private StringBuilder errorSB = new StringBuilder();

        #region IMenuCommand Members
        public void DoAction(object arg)
        {
            DepRelationshipUtil cmd = new DepRelationshipUtil();
            if (PureUIControllerSingleTon.Instance.BLDocument != null)
            {
                // A null selection reports every node, and a selection keeps only nodes whose full
                // name contains its full name.
                new ResultWindow(cmd.DoAction(PureUIControllerSingleTon.Instance.BLDocument, 
                    PureUIControllerSingleTon.Instance.CurSelectedRecSet)) { Owner = PureUIControllerSingleTon.Instance.MainWindow }.Show();
            }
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
