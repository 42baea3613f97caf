/*
 * Sub-command that runs with a selected MVOEntry as its argument. If the current document is
 * dirty, the user may save it to a local XML file first. The document is then marked clean, the
 * MVO is applied to the configuration, and the UI is reloaded from the returned document. Nothing
 * is applied when no document is loaded.
 */
using Client.Controller;
using BL.Core.Interface;
using System.Windows;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.OperationsForTest;

namespace Client.Commands.AFile
{
    public class SubMVOSelected : ISubCommand
    {
        #region IMenuCommand Members

        public void DoAction(object arg)
        {

            MVOEntry mvo = arg as MVOEntry;
            //for testing.
            MVOEntry tmpMvo = SerializerUtility.Deserialize(  SerializerUtility.Serialize(mvo))as MVOEntry;

            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;

            if (doc != null && doc.IsDocumentDirty(false))
            {
                //1. check there are updated value to be applied.
                //2. if yes, saved to a local file.

                if (System.Windows.Forms.MessageBox.Show("Do you want to save the document then apply MOV.", "Info", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    //do all steps.
                    UI.Lib.Util.SaveFieldWithFocus();
                    // Answering No skips saving, but the document is still marked clean and the
                    // MVO applied below, so unsaved edits are not written to any file.
                    BLOperationsForTest_Factory.SingleInstance.SaveDocToLocalXmlFile(PureUIControllerSingleTon.Instance.CurPACType, PureUIControllerSingleTon.Instance.BLDocument);
                }
            }
            //3. set clean.
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return;
            PureUIControllerSingleTon.Instance.BLDocument.SetDocumentClean();

            RetriveFeaturesPerMVOAgain(mvo);

        }

        public bool CanAction()
        {
            return true;
        }


        public void RetriveFeaturesPerMVOAgain(MVOEntry entry)
        {

            // The UI is reloaded from the document that ApplyMVO2Configuration returns, not from
            // the controller's current one.
            IBLDocument doc = BL.OperationsForTest.BLOperationsForTest_Factory.SingleInstance.ApplyMVO2Configuration(PureUIControllerSingleTon.Instance.BLDocument, entry);

            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);
            
        }

        #endregion
    }
}
