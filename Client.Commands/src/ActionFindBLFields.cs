/*
 * Searches the controller's current document for fields matching the argument's string form and
 * hands the result, untyped, to a callback that the owning view model assigns.
 */
using System;
using Client.Controller;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.OperationsForTest;
using BL.Core.Interface;

namespace Client.Commands
{
   public class ActionFindBLFields: ISubCommand, IMenuCommand
    {
        public Action<object> ActionCallBackHandler { get; set; }

        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            // Requires arg to be non-null for ToString and ActionCallBackHandler to be assigned
            // before this runs.
            object result = BLOperationsForTest_Factory.SingleInstance.FindFields(PureUIControllerSingleTon.Instance.BLDocument, arg.ToString());
            ActionCallBackHandler(result);
        }

        public bool CanAction()
        {
            return true;
        }

        #endregion
    }
}
