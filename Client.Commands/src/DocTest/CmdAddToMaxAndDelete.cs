/*
 * Menu command that stress-tests the selected record set by adding records until it reaches its
 * maximum, then deleting as many as were added so it returns to its original count, and finally
 * refreshing the navigation view.
 */
using System.Collections.Generic;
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
    public class CmdAddToMaxAndDelete : IMenuCommand
    {
        #region ICommand Members

        public void DoAction(object arg)
        {
            IRecSet curRecset = PureUIControllerSingleTon.Instance.CurSelectedRecSet;

            var ori = curRecset.TotalNum;
            var max = curRecset.MaxNum;

            // With TotalNum 3 and MaxNum 8 this loop adds five records, one call per record, and
            // the delete loop below then runs five times.
            for (var i = ori; i < max; i++)
            {
                BLOperationsForTest_Factory.SingleInstance.AddOneRecord(PureUIControllerSingleTon.Instance.CurSelectedRecSet );
            }

            for(var i = ori;i<max;i++)
            {
                // Index ori is read again on each pass, so each delete removes whatever record now
                // sits at that position, and max minus ori deletes bring the count back to ori.
                string temp = curRecset[ori].UUID;
                BLOperationsForTest_Factory.SingleInstance.DeleteRecords(curRecset, new List<string>{temp});
            }

            PureUIControllerSingleTon.Instance.SelectLeftViewNodeChangedByNavView();
        }

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;

            // Enabled only when a document is open and the selected set can take another record.
            if (BLOperationsForTest_Factory.SingleInstance.CanAddOneRecord(PureUIControllerSingleTon.Instance.CurSelectedRecSet))
                return true;

            return false;

            
        }
        #endregion
    }
}
