/*
 * Command that runs ExportDatab2XmlVisitor over the loaded document's root and shows the XML-like
 * text in a result window owned by the main window. It is enabled only while a document is loaded.
 */
using System.Windows.Forms;
using Client.Controller;
using UI.Lib;
using BL.Core.Interface;

namespace Client.Commands.CExport
{
    public class CmdExportXmlData : IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            ExportDatab2XmlVisitor visitor = new ExportDatab2XmlVisitor();
            // The whole visitor output, from the root node down, becomes both the window's
            // constructor argument and its DisplayString.
            PureUIControllerSingleTon.Instance.BLDocument.Root.Accept(visitor);

            ResultWindow resultWindow = new ResultWindow(visitor.Result);
            resultWindow.Owner = PureUIControllerSingleTon.Instance.MainWindow;

            resultWindow.DisplayString = visitor.Result;
            resultWindow.Show();            
        }

        public bool CanAction()
        {
            return PureUIControllerSingleTon.Instance.BLDocument != null;
        }

        #endregion
    }
}
