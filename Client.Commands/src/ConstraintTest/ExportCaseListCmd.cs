/*
 * Sub-command that joins the names of the given test cases with '||' and shows the resulting text
 * in a window owned by the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Client.Controller;
using RadioFeatures.TestTool.UIControls;

namespace Client.Commands.ConstraintTest
{
    class ExportCaseListCmd : ISubCommand
    {
        #region ISubCommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {

            var testingCases = arg as IList<TestResultUiItem>;
            StringBuilder sb = new StringBuilder();
            // arg is expected to be an IList of TestResultUiItem. For cases named A and B the
            // builder holds 'A||B||', trimming trailing '|' characters yields 'A||B', and an empty
            // list yields an empty string.
            foreach (var temp in testingCases)
            {
                sb.Append(temp.CaseName);
                sb.Append("||");

            }
            // Remove the last one " ||"

            ResultWindow w = new ResultWindow(sb.ToString().TrimEnd(new char[] { '|' }));
            w.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            w.Show();
        }

        #endregion
    }
}
