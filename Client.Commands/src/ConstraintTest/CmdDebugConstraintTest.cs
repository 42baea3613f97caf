/*
 * Menu command that lets the user pick a failed test case in a modal dialog and then asks the test
 * controller to run that case again from its path.
 */
using Client.Controller;
using RadioFeatures.TestTool;
using RadioFeatures.TestTool.UIControls;

namespace Client.Commands.ConstraintTest
{
    public class CmdDebugConstraintTest : IMenuCommand
    {

        #region ICommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            DebugFailedTestCase debugFailedTestCaseWIndow = new DebugFailedTestCase();
            debugFailedTestCaseWIndow.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            // ShowDialog returns false or null when the dialog is closed without confirming, and
            // in both cases nothing is rerun.
            if (debugFailedTestCaseWIndow.ShowDialog() != true)
                return;

            var debugFailedCasePath = debugFailedTestCaseWIndow.DebugFailedCasePath;

            TestController.Instance.ReRunFailedCase(debugFailedCasePath);
        }

        #endregion
    }
}
