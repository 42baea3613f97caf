/*
 * Command that fetches the loaded document's record-set, record and field counts, plus a
 * statistics text, from the test operations singleton. It shows them in a summary result window.
 * It is enabled only while a document is loaded.
 */
using BL.OperationsForTest;
using Client.Controller;
using UI.Lib;
using BL.Core.Interface;

namespace Client.Commands.CExport
{
    public class CmdExportSummaryData:IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
            // The initial values are overwritten by the out parameters.
            int recordSetNum = 0;
            int recordNum = 0;
            int fieldNum = 0;
            string statisticsResult = string.Empty;

            ((IEditForTest)BLOperationsForTest_Factory.SingleInstance).GetSummaryDataOfDocument(doc, out recordSetNum, out recordNum, out fieldNum, out statisticsResult);

            ResultWindow resultWindow = new ResultWindow(StringResource.InitializeWindown_Title_Summary);
            resultWindow.Owner = PureUIControllerSingleTon.Instance.MainWindow;

            // The format arguments run fields, records, sets, which is the reverse of the out
            // order. For example, 3 sets, 10 records and 120 fields display as "Num of Fields =
            // 120, Number of Records= 10, Number of RecSet = 3".
            resultWindow.DisplayString = string.Format("Num of Fields = {0},  Number of Records= {1}, Number of RecSet = {2}",
                 fieldNum, recordNum, recordSetNum);
        
            // The statistics text follows the counts directly, with no separator added.
            resultWindow.DisplayString+= statisticsResult;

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
