/*
 * Lists every record of the open document as its CreateRel value followed by its full relative
 * path, one per line, and shows the list in a result window.
 */
using System.Text;
using Client.Controller;
using BL.Core.Interface;
using BL.Operations;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.RadioDataHandler.Factory;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.CExport
{
    public class CmdExportRecord : IMenuCommand
    {
        #region IMenuCommand 成员

        public void DoAction(object arg)
        {
            ExportRecordVisitor visitor = new ExportRecordVisitor();
            // Nothing is shown when no document or root is loaded; the visitor created above is
            // then simply discarded.
            if (PureUIControllerSingleTon.Instance.BLDocument == null || PureUIControllerSingleTon.Instance.BLDocument.Root == null)
                return;
            PureUIControllerSingleTon.Instance.BLDocument.Root.Accept(visitor);

            ResultWindow resultDialog = new ResultWindow(visitor.Result);
            resultDialog.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            resultDialog.DisplayString = visitor.Result;
            resultDialog.Show();

        }

        public bool CanAction()
        {
            return true;
        }
        #endregion

        public class ExportRecordVisitor : Visitor
        {

            public string Result
            {
                get
                {
                    return sw.ToString();
                }
            }

            private StringBuilder sw = new StringBuilder();

            public override void VisitRecord(IRecord set)
            {

                // Each record gives a line of the form " CreateRel - FullRelPath", with a leading
                // space and invariant-culture formatting; the parameter named set is a record.
                string temp = string.Format(System.Globalization.CultureInfo.InvariantCulture, " {0} - {1}", set.CreateRel.ToString(), set.FullRelPath);
                sw.AppendLine(temp);

            }




        }





    }
}
