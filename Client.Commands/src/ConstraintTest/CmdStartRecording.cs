/*
 * Menu command that turns on user-input logging for the open document and starts a new recording;
 * CmdStopRecording turns logging off and ends it.
 */
using ASTRO.RadioFeatures.TestCaseHelper;
using Client.Controller;

namespace Client.Commands.ConstraintTest
{
    public class CmdStartRecording : IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            if (PureUIControllerSingleTon.Instance.BLDocument != null)
                PureUIControllerSingleTon.Instance.BLDocument.LogUserInput = true;

            RecordingLog.InitRecord();

        }

        public bool CanAction()
        {
            // Enabled only when a document is open and not already logging, so a recording cannot
            // be started twice.
            if (PureUIControllerSingleTon.Instance.BLDocument != null
                && PureUIControllerSingleTon.Instance.BLDocument.LogUserInput == false)
                return true;
            else
                return false;

        }
        #endregion
    }
}
