/*
 * Sub-command that opens the constraint development progress window for the product family passed
 * as its argument, owned by the main window and shown without blocking.
 */
using System.Linq.Expressions;
using System.Windows;
using Client.Controller;
using RadioFeatures.TestTool.UIControls;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.ConstraintTest
{
    class CmdTestCaseDevProgressReport : ISubCommand
    {
        #region ISubCommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            // arg must be a ProductFamily; the cast throws for any other value.
            Window w = new ConstraintDevProgress((ProductFamily)arg);
            w.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            w.Show();
        }

        #endregion
    }
}
