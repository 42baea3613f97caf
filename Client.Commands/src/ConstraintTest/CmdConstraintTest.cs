/*
 * Menu command that opens the RadioFeatureTest window without blocking, owned by the main window
 * so it stays above it; the command is always enabled.
 */
using System.Windows;
using Client.Controller;
using RadioFeatures.TestTool.UIControls;

namespace Client.Commands.ConstraintTest
{
    public class CmdConstraintTest : IMenuCommand
    {

        #region ICommand Members

        public void DoAction(object arg)
        {
            Window w = new RadioFeatureTest();
            w.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            w.Show();
        }

        public bool CanAction()
        {
            return true;
        }
        #endregion
    }
}
