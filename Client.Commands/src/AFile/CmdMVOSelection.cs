/*
 * Always-enabled menu command that opens a new MVOSelectionWindow non-modally each time it runs,
 * so several such windows can be open at once.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.AFile
{
    public class CmdMVOSelection : IMenuCommand
    {
        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            
            MVOSelectionWindow MVOform = new MVOSelectionWindow();
            MVOform.Show();
        }

        public bool CanAction()
        {
            return true;
        }

        #endregion
    }
}
