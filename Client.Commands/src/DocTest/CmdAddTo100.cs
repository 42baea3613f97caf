/*
 * Menu command that runs the deep-add test operation on every top-level set of the current
 * document with a count of 100. Its static helpers are the shared path that the other CmdAddTo
 * commands reuse with their own counts.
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
    public class CmdAddTo100 :IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            AddToTopNumber(100);
        }

        public bool CanAction()
        {
            return CanAddToTopNum();
        }
        #endregion

        public static void AddToTopNumber(int number)
        {
            // The document is used as is, so callers should run this only after CanAddToTopNum
            // returns true.
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
            BLOperationsForTest_Factory.SingleInstance.DeepAddEachTopSet(doc, number);

            // The UI is reloaded from the same document afterwards so the views reflect the added
            // records.
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);
        }

        public static bool CanAddToTopNum()
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
            // Both an open document and a current configuration are required before any records
            // can be added.
            if (doc == null)
                return false;

            if (doc.CurConfiguration == null)
                return false;

            return true;
        }


    }
}
