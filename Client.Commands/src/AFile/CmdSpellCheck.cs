/*
 * Spell-checks the document held by the UI controller through the test operations factory and
 * keeps the result in a public field. A passing result is reported with a message box. A failing
 * result that has items opens a modal SpellCheckResultView. The UI is then reloaded with the same
 * document. CanAction enables the command only when a document with both a current configuration
 * and a radio set is loaded.
 */
using System.Windows;
using BL.Compile.Interface;
using BL.Compile.Interface.Constructor;
using BL.Core.Interface;
using BL.Core.Interface.Utilities;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.Common.GUICommon;
using Pritatro.Common.UILib;
using Pritatro.CommonCPS.Common;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RadioFeatures.TestCaseHelper;
using ConstVariable = BL.OperationsForTest.ConstVariable;
using EntityModelConstructor = Pritatro.CommonCPS.Server.EntityModel.BinaryConstructorCommons.EntityModelConstructor;


using BL.Constructor.Interface.Utilities;
using BL.Utility.Interface;
using Client.Controller.Helper;
using Pritatro.CommonCPS.ErrorCode.Exception;
using RadioFeatures.TestTool.Helper;
using RFResourceRepository;
using BL.Operations.Interfaces;
using ASTRO.RadioFeatures.Helper.Consts;
using Pritatro.CommonCPS.Server.CommonDBConstants.Constructor;

namespace Client.Commands.AFile
{
    public class CmdSpellCheck : IMenuCommand
    {
        /// <summary>
        /// Overwritten on every DoAction. ShowCompareResult reads it, so it must be set before that
        /// method runs.
        /// </summary>
        public SpellCheckResult spellCheckResult;

        public void DoAction(object arg)
        {
            var blDoc = PureUIControllerSingleTon.Instance.BLDocument;
            // The null is typed as MVOEntry so the call binds to a parameter of that type.
            spellCheckResult = ((ICompileOperation)BLOperationsForTest_Factory.SingleInstance).SpellCheck(blDoc, (MVOEntry)null);
            if (spellCheckResult.Passed)
            {
                MessageBox.Show("spellCheckResult.Passed == true");
            }
            else if (spellCheckResult.ResultItems != null)
            {
                ShowCompareResult();
            }
            // The reload runs whatever the outcome, including a pass.
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(blDoc);
        }

        public bool CanAction()
        {
            IBLDocument blDoc = PureUIControllerSingleTon.Instance.BLDocument;
            if (blDoc == null)
            {
                return false;
            }
            if (blDoc.CurConfiguration == null || blDoc.RadioSet == null)
            {
                return false;
            }
            return true;
        }

        private void ShowCompareResult()
        {
            // Any exception from creating or showing the view is caught and its message shown, so
            // it does not escape the command.
            try
            {
                Window win = new SpellCheckResultView(spellCheckResult.ResultItems);
                // Setting the owner ties the modal view to the main window.
                win.Owner = PureUIControllerSingleTon.Instance.MainWindow;
                win.ShowDialog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
