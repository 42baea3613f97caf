/*
 * Menu command that lets the user pick an XML file, deserializes a DBNode from it, opens it as a
 * new configuration document, and swaps that document into the UI in place of the current one.
 */
using System;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonError;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Client.Commands.DocTest
{
    public class CmdLoadDBNodeFile : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {


            using (var dlg = new System.Windows.Forms.OpenFileDialog())
            {
            dlg.InitialDirectory = @".\";
            dlg.Filter = "DBNode file s (*.xml)|*.xml";
            dlg.Multiselect = false;

            // The dialog result is ignored; a cancelled dialog leaves FileName empty, which the
            // check below treats as nothing to do.
            dlg.ShowDialog();

            if (!String.IsNullOrEmpty(dlg.FileName) && System.IO.File.Exists(dlg.FileName))
            {

                {
                    var dbNode = DBNode.DeserializeFrom(dlg.FileName);
                    Configuration config = new Configuration();
                    config.DBNode = dbNode;

                    // The new document is opened before the old one is disposed, so a failure
                    // while deserializing or opening leaves the current document in place.
                    IBLDocument newDoc = OperationFactory.Instance.OpenConfiguration(config, null);
                    IBLDocument oldDoc = PureUIControllerSingleTon.Instance.BLDocument;

                    BLOperationsForTest_Factory.SingleInstance.DisposeDocument(oldDoc);
                    PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(newDoc);

                }
            }
            }
        }

        #endregion
    }
}
