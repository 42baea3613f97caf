/*
 * Menu command that copies the selected record within its set, refusing when that set is shared
 * and shareable, and reselects the left view node afterwards.
 */
using BL.Core.Interface;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Windows;
using BL.OperationsForTest;
using Framework.Services.DataAccess;

namespace Client.Commands.BEdit
{
    public class CmdCopyRecordCommand : IMenuCommand
    {

        #region IMenuCommand Members

        public bool CanAction()
        {

            if (PureUIControllerSingleTon.Instance.BLDocument == null)
            {
                return false;
            }

            IRecord record = PureUIControllerSingleTon.Instance.CurSelectedRecord;
            if (record != null && record.RecSet.RecSetType == SetType.SHARED && record.RecSet.IsShareableSet)
            {
                // When current record's set type is shared, we can not copy it, because after copy of the record,
                // the set will become the non-shareable atomatically.
                return false;
            }

            // The null check covers an empty selection; the same true flag is passed here and to
            // the copy call in DoAction, so the check and the action agree.
            if (record != null && BLOperationsForTest_Factory.SingleInstance.CanMakeCopyAndAppendSet(record, true))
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
                // With no record selected nothing is copied, but the left view is still
                // resynchronised.
                BLOperationsForTest_Factory.SingleInstance.MakeCopyNonShareableTopSetAndEmbeddedSet(record, true);
            }

            PureUIControllerSingleTon.Instance.SelectLeftViewNodeChangedByNavView();
        }
        #endregion
    }
}
