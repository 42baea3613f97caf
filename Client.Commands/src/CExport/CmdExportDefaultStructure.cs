/*
 * Command that walks only the structure of the loaded document with ExportData2StrVisitor and
 * shows the resulting text report in a result window. It is enabled only when the document has a
 * root with at least one child.
 */
using Client.Controller;
using UI.Lib;
using BL.Core.Interface;

namespace Client.Commands.CExport
{
    public class CmdExportDefaultStructure : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
            
            // Short-circuit order matters: Root is checked for null before its Children are read.
            if (doc == null || doc.Root == null || doc.Root.Children.Length == 0)
            {
                return false;
            }


            return true;
        }

        public void DoAction(object arg)
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
        
            
            using (ExportData2StrVisitor visitor = new ExportData2StrVisitor())
            {
                doc.Root.AcceptStructureOnly(visitor);

                // The report text is given both to the constructor and to DisplayString.
                ResultWindow resultWindow = new ResultWindow(visitor.Result);
                resultWindow.Owner = PureUIControllerSingleTon.Instance.MainWindow;

                resultWindow.DisplayString = visitor.Result;
                resultWindow.Show(); 
            }

        }

        #endregion
    }
}
