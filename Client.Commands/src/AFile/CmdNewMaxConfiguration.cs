/*
 * Menu command that creates a new max configuration document for a product family chosen by the
 * user, then loads it into the UI. Cancelling the product-line dialog ends the command with
 * nothing created. A null MVOEntry is passed to CreateMaxConfiguration. CanAction always returns
 * true, so the command is always enabled.
 */
#region using

using System.Windows.Forms;
using BL.Core.Interface;
using BL.Operations;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RFResourceRepository;
using UI.Lib;
using RFResourceRepository;

#endregion

namespace Client.Commands.AFile
{
    public class CmdNewMaxConfiguration : IMenuCommand
    {
        public void DoAction(object arg)
        {
            // select product line firstly
            SelectProductLine selectProductLine = new SelectProductLine();
            selectProductLine.ShowDialog();
            if (selectProductLine.Result == DialogResult.Cancel)
                return;

            // construct document
            IBLDocument doc = ((IConstructorTest)BLOperationsForTest_Factory.SingleInstance).CreateMaxConfiguration(
                selectProductLine.CurProductFamily, (MVOEntry)null);
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);
        }

        public bool CanAction()
        {
            return true;
        }
    }
}
