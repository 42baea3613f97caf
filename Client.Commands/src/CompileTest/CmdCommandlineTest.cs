/*
 * Test menu command that runs command line processing on one file. The user picks a job type, then
 * a file, and the two are handed to CommandLine.Do as a CruncherWorkObject. Cancelling either
 * dialog returns with no run and no message. Any exception is rethrown wrapped in "Commandline
 * failed".
 */
using System;
using System.Windows;
using Client.Controller;
using System.Windows.Controls;
using BL.Utility;
using BL.Core.Interface;
using Microsoft.Win32;
using BL.RadioDataHandler.Factory;
using BL.RadioDataHandler.Interface;
using BL.Compile;
using BL.RadioDataHandler.Service;
using BL.Core.Service;
using BL.Operation.Interface;
using BL.RadioDataHandler.Implementation;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Commoncps.Server.CommonLib;
using System.Windows.Forms;
using RadioFeatures.TestTool;
using BL.Compile.Metadata.Service;
using BL.CommonUtility;
using RFResourceRepository;
using BL.Operations.UI;
using BL.Operations;
using Client.Commands.UINotifier;

namespace Client.Commands.CompileTest
{
    public class CmdCommandlineTest : IMenuCommand
    {
    public CmdCommandlineTest()
    {
    }
    #region IMenuCommand Members

    public bool CanAction()
    {
        return true;
    }

    public void DoAction(object arg)
    {
        try
        {
            SelectCMDBLLCommand cmd = new SelectCMDBLLCommand();
            cmd.ShowDialog();
            // The job type is read only after this check, so a cancelled selection never reaches
            // the file dialog.
            if (cmd.Result == System.Windows.Forms.DialogResult.Cancel)
                return;
            JType jtype = cmd.CurJobType;
            Microsoft.Win32.OpenFileDialog fd = new Microsoft.Win32.OpenFileDialog();
            fd.Filter = "cruncher Files (*.*)|*.*";
            fd.Multiselect = false;
            if (fd.ShowDialog() != true)
                return;

            // With an empty file name nothing runs, yet the "done" message below is still shown.
            if (!string.IsNullOrEmpty(fd.FileName))
            {
               
                CommandLine cl = new CommandLine(string.Empty, 100, null);
                CruncherWorkObject cruncherWorkObject = new CruncherWorkObject() { cmdType = jtype, filePath = fd.FileName };
                cl.Do(cruncherWorkObject, false);
            }
            System.Windows.MessageBox.Show("Commandline done. \n  ");            
        }
        catch (Exception e)
        {
            // The inner exception keeps the original failure, including failures from either
            // dialog.
            throw new System.Exception("Commandline failed", e);
        }
    }

    #endregion
    }
}
