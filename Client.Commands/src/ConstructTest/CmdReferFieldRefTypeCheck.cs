/*
 * Checks each reference field in the controller's current document whose value is a unique record
 * identifier and that has a selected record. The name of the selected record's set must equal the
 * field's CurReferSetType. CheckRefFieldReferSetTypeVisitor collects mismatches, and DoAction
 * shows pass or fail, then logs one Constructor_Logger error per mismatch with the field name, the
 * selected record's set name and the expected type.
 */
using System.Collections.Generic;
using Client.Controller;
using BL.Core.Interface;
using System.Windows;
using BL.Utility;

namespace Client.Commands.ConstructTest
{
    public class CmdReferFieldRefTypeCheck : IMenuCommand
    {
        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            IBLDocument bLDocument = PureUIControllerSingleTon.Instance.BLDocument;
            List<IRefField> list = new List<IRefField>();
            using (CheckRefFieldReferSetTypeVisitor visitor = new CheckRefFieldReferSetTypeVisitor())
            {
                bLDocument.Root.Accept(visitor);
                // A null list means no field was visited, which is treated as a pass.
                list = visitor.ErrorList ?? new List<IRefField>();
            }
            if (list.Count == 0)
            {
                MessageBox.Show("Refer field curReferSetType test passed.", "Test Result");
                return;
            }
            MessageBox.Show("Refer field curReferSetType test failed.", "Test Result");
            foreach (IRefField field in list)
            {
                LogManager.GetLogger("Constructor_Logger").Error(string.Format(System.Globalization.CultureInfo.InvariantCulture, " FieldFullName={0} cur refer set type is not match the value type.SelRecordType={1},CurReferSetType={2} "
                    ,field.FullName,field.SelRecord.RecSet.Name,field.CurReferSetType));
            }
        }

        public bool CanAction()
        {
            return true;
        }
        #endregion
    }

    public class CheckRefFieldReferSetTypeVisitor : Visitor
    {
        /// <summary>
        /// Created on the first visited field of any kind.
        /// </summary>
        public List<IRefField> ErrorList { get; set; }

        public override void VisitField(IField field)
        {
            if (ErrorList == null)
            {
                ErrorList = new List<IRefField>();
            }
            if (field is IRefField)
            {
                IRefField referField = field as IRefField;
                // Fields without a selected record are skipped, so the SelRecord reads in the
                // check and in the log line see only non-null records.
                if (referField.Value.IsUnqiueRecordIdentifier() && referField.SelRecord != null)
                {
                    // Example: a field whose CurReferSetType is A but whose selected record sits
                    // in set B is added.
                    if (referField.SelRecord.RecSet.Name != referField.CurReferSetType)
                    {
                        ErrorList.Add(referField);
                    }
                }
            }

        }
    }
}
