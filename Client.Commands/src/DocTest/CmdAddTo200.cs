/*
 * Menu command that passes 200 as the count to CmdAddTo100.AddToTopNumber, which runs the deep add
 * on each top-level set and reloads the UI. It is enabled under the same check as CmdAddTo100.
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
    public class CmdAddTo200 : IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            CmdAddTo100.AddToTopNumber(200);
         }

        public bool CanAction()
        {
            return CmdAddTo100.CanAddToTopNum();
        }
        #endregion
    }
}
