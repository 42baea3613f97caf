/*
 * Two menu commands that are always enabled and open a non-modal find window owned by the main
 * window. The first passes a field search action to the window. The second passes an invalid-node
 * search action and calls GetInvalidOnly on the window before showing it.
 */
using Client.Controller;

namespace Client.Commands.BEdit
{
    public class CmdFindFeature : IMenuCommand
    {
        ActionFindBLFields _cmdFindBLFields = new ActionFindBLFields();

        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            new FindView(_cmdFindBLFields) { Owner = PureUIControllerSingleTon.Instance.MainWindow }.Show();
        }

        public bool CanAction()
        {
            return true;
        }
        #endregion
    }

    public class CmdInvalidFeature :  IMenuCommand
    {
        IMenuCommand _cmdFindInvalidBLNodes = new ActionFindInvalidBLNodes();

        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            FindView findView = new FindView(_cmdFindInvalidBLNodes) { Owner = PureUIControllerSingleTon.Instance.MainWindow };
            findView.GetInvalidOnly();
            findView.Show();
        }

        public bool CanAction()
        {
            return true;
        }
        #endregion
    }
}
