/*
 * Builds a new default configuration structure for a chosen product line and walks it with a
 * visitor. The visitor collects the full names of fields that are not originally editable but are
 * possibly MVO dynamic. The list is shown in a non-modal result window. The text is copied into
 * the window before the using block disposes the visitor.
 */
using System.Text;
using BL.Core.Interface;
using Client.Controller;
using BL.OperationsForTest;


namespace Client.Commands.AFile
{
    public class CmdFindNonEditableFieldsButMVODynamic : IMenuCommand
    {



        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            SelectProductLine selectProductLine = new SelectProductLine();
            selectProductLine.ShowDialog();
            if (selectProductLine.Result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            IBLDocument newDoc = BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfigurationStructure(selectProductLine.CurProductFamily, null);
            using (FindPossibleNonEditableAndMVODynamicFields findMVODynamicAndXChangeSetFields = new FindPossibleNonEditableAndMVODynamicFields())
            {
                newDoc.Root.AcceptStructureOnly(findMVODynamicAndXChangeSetFields);
                (new ResultWindow("Summary")
                {
                    Owner = PureUIControllerSingleTon.Instance.MainWindow,
                    DisplayString = findMVODynamicAndXChangeSetFields.Res.ToString(),
                }).Show();
            }             
        }

        public bool CanAction()
        {
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Adds one line to res for each matching field; fields whose record set is virtual or
    /// radio-specific are skipped before the editability test.
    /// </summary>
    public class FindPossibleNonEditableAndMVODynamicFields : Visitor
    {
        private System.Text.StringBuilder res = new System.Text.StringBuilder();
        public System.Text.StringBuilder Res
        {
            get { return res; }
        }
        public override void VisitField(IField field)
        {
            if (field.RecSet.IsVirtualOrRadioSpecific)
            {
                return;
            }
            if (!field.EditableOrignial && field.IsPossbileMVODynamic)
            {
                // The invariant culture keeps the line format independent of the user's locale.
                res.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Field Full Name = {0}", field.FullName));
            }


        }



    }
}
