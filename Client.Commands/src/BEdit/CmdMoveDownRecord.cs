/*
 * Menu command that moves the selected record one position later in its set and then
 * resynchronises the left view from the navigation view.
 */
using BL.Core.Interface;
using Client.Controller;

namespace Client.Commands.BEdit
{
    public class CmdMoveDownRecord : IMenuCommand
    {

        #region IMenuCommand Members

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
            {
                return false;
            }

            IRecord record = PureUIControllerSingleTon.Instance.CurSelectedRecord;

            // RecNum is zero-based, so the last record (RecNum equal to TotalNum - 1, e.g. 4 of 5)
            // cannot move down.
            if (record != null && record.RecNum < record.RecSet.TotalNum - 1)
            {
                return true;
            }

            return false;
        }

        public void DoAction(object arg)
        {
            IRecord record = PureUIControllerSingleTon.Instance.CurSelectedRecord;
            if (record != null)
            {
                record.RecSet.MoveRecord(record.RecNum, 1);
            }

            PureUIControllerSingleTon.Instance.SelectLeftViewNodeChangedByNavView();
        }
        #endregion
    }
}
