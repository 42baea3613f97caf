/*
 * Runs DepRelationshipUtil on the controller's current document and selected record set, then
 * shows its result text in a non-modal ResultWindow owned by the main window.
 */
using Client.Controller;
using BL.Core.Interface.EventCommands;
using Client.Commands.AEditCmd;
using Client.Commands.BEdit;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;

using BL.Compile.Interface;





namespace Client.Commands.DocTest
{
    public class CmdLatReferTest : IMenuCommand
    {

        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            Client.Commands.BEdit.DepRelationshipUtil util = new Client.Commands.BEdit.DepRelationshipUtil();

            // CanAction returns true unconditionally, so the document check happens here, and a
            // missing document makes the command do nothing.
            if (PureUIControllerSingleTon.Instance.BLDocument != null)
            {
                var window = new ResultWindow(util.DoAction(
                    PureUIControllerSingleTon.Instance.BLDocument,
                    PureUIControllerSingleTon.Instance.CurSelectedRecSet, true));
                window.Owner = PureUIControllerSingleTon.Instance.MainWindow;
                // Show rather than ShowDialog lets the user keep working while the result window
                // is open.
                window.Show();
            }
        }

        public bool CanAction()
        { return true; }
        #endregion
    }
}
