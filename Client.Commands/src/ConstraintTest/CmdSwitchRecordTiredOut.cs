/*
 * Menu command that flips the TieredOut flag of the record currently selected through the UI
 * controller singleton. It is enabled only when both a document and a selected record exist.
 */
using System.Windows;
using Client.Controller;
using RadioFeatures.TestTool;
using RadioFeatures.TestTool.UIControls;
using Client.Lib;
using BL.Core.Interface;

namespace Client.Commands.ConstraintTest {
    public class CmdSwitchRecordTiredOut : IMenuCommand {
        #region Implementation of IMenuCommand

        public bool CanAction() {
            if(PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;
            if(PureUIControllerSingleTon.Instance.CurSelectedRecord == null)
                return false;
            return true;
        }

        public void DoAction(object arg) {
            IRecord curRecord = PureUIControllerSingleTon.Instance.CurSelectedRecord;
            // The selection is read again here and may be null; with no record the call does
            // nothing.
            if (curRecord == null)
                return;
            curRecord.TieredOut = !curRecord.TieredOut;
        }
        #endregion
    }
}
