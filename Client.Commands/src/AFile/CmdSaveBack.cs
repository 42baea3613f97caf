/*
 * Menu command that saves the loaded document to a local XML file for the current PAC type.
 * DoAction first calls Util.SaveFieldWithFocus so the screen is saved before the document, then
 * refreshes the UI. CanAction is false when no document is loaded, and otherwise defers to
 * CanSaveDoc for the same PAC type and document.
 */
#region using

using Client.Controller;
using RFResourceRepository;

using RFResourceRepository;

using BL.Operations;
using BL.OperationsForTest;
using UI.Lib;
using RFResourceRepository;

#endregion

namespace Client.Commands.AFile
{
    public class CmdSaveBack : IMenuCommand
    {
        #region IMenuCommand Members


        public void DoAction(object arg)
        {
            //save the screen first
            Util.SaveFieldWithFocus();
            BLOperationsForTest_Factory.SingleInstance.SaveDocToLocalXmlFile(PureUIControllerSingleTon.Instance.CurPACType, PureUIControllerSingleTon.Instance.BLDocument);
            PureUIControllerSingleTon.Instance.RefreshUIPerDocChange();
        }

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;

            return ((ISaveOperaton)BLOperationsForTest_Factory.SingleInstance).
                CanSaveDoc(PureUIControllerSingleTon.Instance.CurPACType, PureUIControllerSingleTon.Instance.BLDocument);
        }

        #endregion
    }
}
