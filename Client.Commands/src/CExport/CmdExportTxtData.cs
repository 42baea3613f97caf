/*
 * Command that runs ExportData2StrVisitor over the loaded document's root with the full Accept
 * traversal. The text goes to a result window. It is enabled only while a document exists.
 */
using BL.Core.Interface;
using Client.Controller;
using UI.Lib;

namespace Client.Commands.CExport
{
    public class CmdExportTxtData:IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            ExportData2StrVisitor visitor = new ExportData2StrVisitor();
            // Uses Accept, where CmdExportDefaultStructure uses AcceptStructureOnly with the same
            // visitor.
            PureUIControllerSingleTon.Instance.BLDocument.Root.Accept(visitor);

            ResultWindow resultWindow = new ResultWindow(visitor.Result);
            resultWindow.Owner = PureUIControllerSingleTon.Instance.MainWindow;

            resultWindow.DisplayString = visitor.Result;
            resultWindow.Show();            
        }

        

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
