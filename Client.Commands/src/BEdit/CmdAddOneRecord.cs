/*
 * Menu command that adds one record to the selected record set, seeded with the currently selected
 * type choice, and then resynchronises the left view selection from the navigation view.
 */
using System.Collections.Generic;
using BL.Core.Interface;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.BEdit
{
    public class CmdAddOneRecord : IMenuCommand
    {
        public void DoAction(object arg)
        {
            PureUIControllerSingleTon.Instance.CurSelectedRecSet.Document.SetModifyFlag();
            // The document is marked modified before the record is added; the single-entry
            // key/value list carries the type choice picked in the UI as the new record's input
            // data.
            BLOperationsForTest_Factory.SingleInstance.AddOneRecordWithInputData(PureUIControllerSingleTon.Instance.CurSelectedRecSet,
                                                                             new List<KeyValuePair<string, object>>
                                                                                 {
                                                                                     PureUIControllerSingleTon.Instance.CurSelectedTypeChoice
                                                                                 });

            PureUIControllerSingleTon.Instance.SelectLeftViewNodeChangedByNavView();
        }

        public bool CanAction()
        {

            if (PureUIControllerSingleTon.Instance.BLDocument == null)
            {
                return false;
            }

            // Whether a record may be added is left entirely to the factory's CanAddOneRecord for
            // the selected set.
            if (BLOperationsForTest_Factory.SingleInstance.CanAddOneRecord(PureUIControllerSingleTon.Instance.CurSelectedRecSet))
            {
                return true;
            }
            return false;
        }


    }
}
