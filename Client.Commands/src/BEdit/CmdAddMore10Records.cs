/*
 * Menu command that grows the currently selected record set by ten records through the
 * test-operations factory, available whenever a document with a current configuration is loaded.
 */
using System.Collections.Generic;
using Client.Controller;
using BL.Core.Interface;
using BL.OperationsForTest;

namespace Client.Commands.BEdit
{
    public class CmdAddMore10Records : IMenuCommand
    {
        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            ISet iSet = PureUIControllerSingleTon.Instance.CurSelectedRecSet;
            if (iSet == null)
            {
                return;
            }
            if (iSet is IRecSet)
            {
                IRecSet set = iSet as IRecSet;
                if (set.RecSetNatureType != Pritatro.CommonCPS.Server.CommonDBConstants.NatureType.FLAG_SET)
                {
                    // The count passed on is the new target size, e.g. a set holding 4 records
                    // yields 14; flag sets are skipped.
                    int num = set.TotalNum + 10;
                    BLOperationsForTest_Factory.SingleInstance.DeepAddMulRecords(set, num);
                }
            }
        }

        /// <summary>
        /// Only the document and its configuration are checked, not the selection, so DoAction may
        /// run with no set selected and then simply returns.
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
