/*
 * Collects the invalid nodes of the controller's current document and reports them through an
 * optional callback. The command is enabled only while a document is loaded.
 */
using System;
using System.Collections.Generic;
using Client.Controller;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.OperationsForTest;
using BL.Core.Interface;

namespace Client.Commands
{
    public class ActionFindInvalidBLNodes : ISubCommand, IMenuCommand
    {
        public Action<object> ActionCallBackHandler { get; set; }

        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            IList<INode> result = new List<INode>();
            // The empty list created above is replaced, so the callback receives whatever
            // GetInvalidNodeList returns.
            result = PureUIControllerSingleTon.Instance.BLDocument.GetInvalidNodeList();

            // Without a subscriber the lookup still runs, but its result is discarded.
            if (ActionCallBackHandler != null)
            {
                ActionCallBackHandler(result);
            }
        }

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument != null)
                return true;

            return false;
        }

        #endregion
    }
}
