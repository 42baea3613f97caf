/*
 * Lets the user pick a product family, builds a default configuration structure for it, and walks
 * that structure with a visitor that reports every field carrying per-record default values. For
 * each such field, one error-level line goes to Constructor_Logger with the parent set type, the
 * list of top-record and embedded-record numbers, and the field's full name. Nothing is shown to
 * the user, so the log is the only output.
 */
using System;
using System.Linq;
using System.Text;
using Client.Controller;
using BL.Core.Interface;
using System.Windows.Forms;
using BL.OperationsForTest;
using BL.Utility;

namespace Client.Commands.ConstructTest
{
    public class CmdDefaultValuePerRecordSummary : IMenuCommand
    {
        #region IMenuCommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            SelectProductLine selectProductLine = new SelectProductLine();
            selectProductLine.ShowDialog();
            // Only an explicit Cancel stops the command; any other result goes on with the
            // selected family.
            if (selectProductLine.Result == DialogResult.Cancel)
            {
                return;
            }
            IBLDocument bLDocument = BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfigurationStructure(selectProductLine.CurProductFamily);
            using (GetDefaultValuePerRecordSummaryVisitor visitor = new GetDefaultValuePerRecordSummaryVisitor())
            {
                bLDocument.Root.AcceptStructureOnly(visitor);
            }
        }

        public class GetDefaultValuePerRecordSummaryVisitor : Visitor
        {
            public override void VisitField(IField field)
            {
                // Fields with a null or empty collection are skipped without logging.
                if (field.DefaultValuePerRecords != null && field.DefaultValuePerRecords.Count > 0)
                {
                    StringBuilder position = new StringBuilder();
                    foreach (DefaultValuePerRecordObj obj in field.DefaultValuePerRecords)
                    {
                        foreach (var pair in obj.DefaultValues)
                        {
                            // Each pair gives one entry of the form TopRecordNumber-Key followed
                            // by a comma; top record 2 with keys 0 and 3 gives "2-0,2-3," with a
                            // trailing comma.
                            position.Append(obj.TopRecordNumber.ToString() + "-");
                            position.Append(pair.Key.ToString());
                            position.Append(",");
                        }

                    }
                    LogManager.GetLogger("Constructor_Logger").Error(String.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "ParentSetType={0},DefaultPerRecordsNumber(TopRecordNum-EmbeddedRecordNum)={1},FieldFullName={2}",
                        BLOperationsForTest_Factory.SingleInstance.GetSetTypeByRecsetSetName(field.Document.ProductLine.Convert(), (field.Parent.RecSet).Name),
                        position.ToString(), field.FullName));
                }
            }
        }
        #endregion
    }
}
