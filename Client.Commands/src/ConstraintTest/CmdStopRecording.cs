/*
 * Menu command that stops the recording begun by CmdStartRecording and shows the recorded
 * comparison result in a modal helper window; the recording is always ended, even on failure.
 */
using System;
using ASTRO.RadioFeatures.TestCaseHelper;
using Client.Controller;
using RadioFeatures.TestTool;

namespace Client.Commands.ConstraintTest
{
    public class CmdStopRecording : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {

            // Enabled only while the open document is logging user input, which is the state
            // CmdStartRecording sets.
            if (PureUIControllerSingleTon.Instance.BLDocument != null
                && PureUIControllerSingleTon.Instance.BLDocument.LogUserInput == true)
                return true;
            else
                return false;

        }

        public void DoAction(object arg)
        {
            try
            {
                // Logging is switched off before the result is read; any exception here or below,
                // including one from a missing document, is shown in a message box instead of
                // propagating.
                PureUIControllerSingleTon.Instance.BLDocument.LogUserInput = false;

                TestCaseHelperWindow helpWinodw = new TestCaseHelperWindow(false);

                helpWinodw.InitCompareResult(RecordingLog.GetCompareResult(), true);

                helpWinodw.Owner = PureUIControllerSingleTon.Instance.MainWindow;

                helpWinodw.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            finally
            {
                // EndRecord runs in finally, so the recording is closed even if building or
                // showing the result window throws.
                RecordingLog.EndRecord();
            }

        }
        #endregion
    }
}
