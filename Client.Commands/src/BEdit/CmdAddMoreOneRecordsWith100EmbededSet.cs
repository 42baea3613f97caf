/*
 * Test menu command that asks the test operations singleton to deep-add a fixed batch of records
 * to the controller's currently selected set. It acts only when that set is a record set whose
 * nature is not metadata. It is enabled once a document with a current configuration is loaded.
 */
using Client.Controller;
using UI.Lib;
using BL.Core.Interface;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.BEdit
{
    /// <summary>
    /// Adds 1000 records with their embedded sets to the currently selected table.
    /// </summary>
    class CmdAddMoreOneRecordsWith100EmbededSet : IMenuCommand
    {

        #region ICommand Members

        public void DoAction(object arg)
        {
            ISet curSet = PureUIControllerSingleTon.Instance.CurSelectedRecSet;
            // No selection means nothing happens and no message is shown.
            if (curSet == null)
            {
                return;
            }

            if (curSet is IRecSet)
            {
                IRecSet topSet = curSet as IRecSet;
                // Metadata record sets are skipped silently, so the command only adds to data
                // sets.
                if (topSet.RecSetNatureType != NatureType.MetaData)
                {
                    // The batch size is fixed here and is passed as-is to
                    // DeepAddRecordWithMultiEmbededSet.
                    int addNum = 1000;
                    ((IEditForTest)BLOperationsForTest_Factory.SingleInstance).DeepAddRecordWithMultiEmbededSet(topSet, addNum);
                }

            }

        }

        /// <summary>
        /// Enabling does not look at the selection; DoAction returns quietly when the selection is
        /// unsuitable.
        /// </summary>
        public bool CanAction()
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
            if (doc == null)
            {
                return false;
            }

            if (doc.CurConfiguration == null)
            {
                return false;
            }


            return true;
        }

        #endregion
    }
}
