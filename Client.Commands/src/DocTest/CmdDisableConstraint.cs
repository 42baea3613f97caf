/*
 * Menu command, always enabled, that sets the constraint level to Disable through the document
 * factory's application-level setter.
 */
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
    public class CmdDisableConstraint : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            // Always return true
            return true;
        }

        public void DoAction(object arg)
        {
            // Always Disable constraint

            DocumentFactorySingleTon.Factory.SetConstraintLevelForApplicaton(ConstraintLevel.Disable);

        }
        #endregion
    }
}
