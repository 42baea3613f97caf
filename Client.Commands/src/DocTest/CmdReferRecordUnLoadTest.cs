/*
 * Menu command that lists the reference fields of the current document whose referenced records
 * are not loaded, showing each field's full path and the UUID it holds in a result window.
 */
using System.Text;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonError;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Globalization;

namespace Client.Commands.DocTest
{
    public class CmdReferRecordUnLoadTest : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;
            else
                return true;
  

        }

        public void DoAction(object arg)
        {
            // The open document must also implement IBLDocumentInternal, because the lookup of
            // unloaded records is only available there.
            IBLDocumentInternal curdoc = PureUIControllerSingleTon.Instance.BLDocument as IBLDocumentInternal;

            var lostSetList = curdoc.GetUnloadedRecordsByReferField(); ;

            var desp = new StringBuilder();
            foreach (var node in lostSetList)
            {

                desp.AppendLine(string.Format(CultureInfo.InvariantCulture, " Full Path={0}, Unload Record UUID {1}",node.FullName ,node.Value));

            }
                        
            // The window is shown even when nothing is found, and its text is then empty.
            new ResultWindow(desp.ToString()) { Owner = PureUIControllerSingleTon.Instance.MainWindow }.Show();
        }

        #endregion
    }


}
