/*
 * Replaces the current document with a new default configuration for a chosen product line. The
 * new document is created first, the old one is passed to DisposeDocument, and the UI is reloaded
 * from the new one. Cancelling the product line dialog leaves the current document untouched.
 */
using Client.Controller;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Windows;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using BL.OperationsForTest;
using BL.Operations.Interfaces;
using BL.Core.Service;

namespace Client.Commands.AFile
{
    public class CmdNewConfiguration : IMenuCommand
    {

        #region IMenuCommand Members
        public void DoAction(object arg)
        {
            SelectProductLine selectProductLine = new SelectProductLine();
            selectProductLine.ShowDialog();
            if (selectProductLine.Result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            IBLDocument createDoc = BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfiguration(selectProductLine.CurProductFamily, null);
            IBLDocument disposeDoc = PureUIControllerSingleTon.Instance.BLDocument;

            //report to Client
            BLOperationsForTest_Factory.SingleInstance.DisposeDocument(disposeDoc);
            //reset Client
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(createDoc);
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are kept only when the DEBUG
        /// symbol is defined; the body backs up the document through DocumentFactorySingleTon's
        /// DoBackUpDocument.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        internal static void RunAllConstraintsToCheckIfFollowCodingRule(IBLDocument doc)
        {
            DocumentFactorySingleTon.Factory.DoBackUpDocument(doc);
        }

        public bool CanAction()
        {
            return true;
        }

        #endregion
    }
}
