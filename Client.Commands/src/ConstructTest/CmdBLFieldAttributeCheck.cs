/*
 * Walks every node of the controller's current document with CheckFieldAttributeVisitor, which
 * collects fields whose limits look malformed. It flags string fields with an unbounded MaxLength,
 * integer fields with Min above Max or a Max of zero, and decimal fields with Min above Max or a
 * Max that is not positive. DoAction shows a pass or fail message, then logs one error line per
 * collected field, with its full name and limits, to Constructor_Logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Controller;
using BL.Core.Interface;
using System.Windows.Forms;
using BL.Utility;

namespace Client.Commands.ConstructTest
{
    public class CmdBLFieldAttributeCheck : IMenuCommand
    {
        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            IBLDocument bLDocument = PureUIControllerSingleTon.Instance.BLDocument;
            List<IField> list = new List<IField>();
            using (CheckFieldAttributeVisitor visitor = new CheckFieldAttributeVisitor())
            {
                bLDocument.Root.Accept(visitor);
                // ErrorList stays null if no field was visited, so an empty list is substituted
                // and the test counts as passed.
                list = visitor.ErrorList ?? new List<IField>();
            }
            if (list.Count == 0)
            {
                MessageBox.Show("Refer field attribute test passed", "Test Result");
                return;
            }
            MessageBox.Show("Refer field attribute test failed.", "Test Result");
            // The list can hold only string, integer and decimal fields, matching the visitor's
            // three branches.
            foreach (IField field in list)
            {
                if (field is IStrField)
                {
                    LogManager.GetLogger("Constructor_Logger").Error(string.Format(System.Globalization.CultureInfo.InvariantCulture, " FieldFullName={0} attribute is incorrect.MaxLength={1}", 
                        field.FullName,
                        (field as IStrField).MaxLength));
                }
                else if(field is IIntegerField)
                {
                    LogManager.GetLogger("Constructor_Logger").Error(string.Format(System.Globalization.CultureInfo.InvariantCulture, " FieldFullName={0} attribute is incorrect.IntMin={1},IntMax={2}", 
                        field.FullName,
                        (field as IIntegerField).Min,
                        (field as IIntegerField).Max));
                }
                else if (field is IDecimalField)
                {
                    LogManager.GetLogger("Constructor_Logger").Error(string.Format(System.Globalization.CultureInfo.InvariantCulture, " FieldFullName={0} attribute is incorrect.DecimalMin={1},DecimalMax={2}", 
                        field.FullName,
                        (field as IDecimalField).Min,
                        (field as IDecimalField).Max));
                }
            }
        }

        public bool CanAction()
        {
            return true;
        }
        #endregion
    }

    public class CheckFieldAttributeVisitor : Visitor
    {
        /// <summary>
        /// String fields with these names are exempt from the MaxLength check.
        /// </summary>
        private List<string> commonProperty = new List<string> { "Comments", "LastModifiedDate", "SetName" };

        /// <summary>
        /// Created lazily on the first visited field, so it is null when the tree has no fields.
        /// </summary>
        public List<IField> ErrorList { get; set; }

        public override void VisitField(IField field)
        {
            if (ErrorList == null)
            {
                ErrorList = new List<IField>();
            }
            // A string field whose name is in commonProperty fails this condition and moves on to
            // the integer and decimal type tests instead of the length check.
            if (field is IStrField && !commonProperty.Contains(field.Name))
            {
                //check field.Max value is int.MaxValue or not
                if ((field as IStrField).MaxLength == int.MaxValue)
                {
                    ErrorList.Add(field);
                }
            }
            else if (field is IIntegerField)
            {
                IIntegerField intField = field as IIntegerField;
                // Example: Min 0, Max 0 is flagged because Max is zero; Min 5, Max 3 is flagged
                // because Min exceeds Max; Min -10, Max 10 passes.
                if (intField.Min > intField.Max || intField.Max == 0)
                {
                    ErrorList.Add(field);
                }
            }
            else if (field is IDecimalField)
            {
                IDecimalField decimalField = field as IDecimalField;
                // Unlike the integer check, a negative Max is also flagged, so Min -5, Max -1
                // fails here.
                if (decimalField.Min > decimalField.Max || decimalField.Max <= 0)
                {
                    ErrorList.Add(field);
                }

            }

        }


    }
}
