/*
 * Always-enabled command that asks for a product line and reloads the UI with a new default
 * configuration structure for it. Unlike CmdNewConfiguration, which uses
 * CreateDefaultConfiguration, it does not dispose the previous document.
 */
using Client.Controller;
using BL.Core.Interface;
using BL.OperationsForTest;

namespace Client.Commands.AFile
{
    public class CmdNewEmptyConfiguration : IMenuCommand
    {
        public void DoAction(object arg)
        {
            SelectProductLine selectProductLine = new SelectProductLine();
            selectProductLine.ShowDialog();
            if (selectProductLine.Result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            IBLDocument newDoc = BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfigurationStructure(selectProductLine.CurProductFamily, null);
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(newDoc);
        }
        public bool CanAction()
        {
            return true;
        }

    }
}
