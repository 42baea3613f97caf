/*
 * Command that lists fields of the loaded document that are flagged as potentially MVO-constraint
 * inapplicable. It walks the structure of the document's root with a private visitor, which
 * appends one row per flagged field. Each row gives the field URI, its UI name, and Y or N for
 * whether it has applicable constraints. The text is shown in a result window owned by the main
 * window. The command is enabled only when a document with a current configuration is loaded.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BL.Core.Interface;
using BL.Utility;
using Client.Controller;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Client.Commands.BEdit
{
    public class PotentialInapplicable:IMenuCommand
    {

        public void DoAction(object arg)
        {
            // Relies on CanAction having confirmed that a document exists; the root is cast to
            // INode for the structure walk.
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;


            using (InApplicableVisitor visitor = new InApplicableVisitor())
            {
                ((INode)doc.Root).AcceptStructureOnly(visitor);
                new ResultWindow(visitor.Result) { Owner = PureUIControllerSingleTon.Instance.MainWindow }.Show();
            }

        }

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

    



        /// <summary>
        /// Collects rows in its own StringBuilder. Result prefixes a header on every read, in the
        /// same way as ConsDataVisitor.
        /// </summary>
        private class InApplicableVisitor : SameOperationVisitor
        {
            StringBuilder logSB = new StringBuilder();

            public string Result
            {
                get
                {
                    string title = string.Format(CultureInfo.InvariantCulture, " {0} \t  {1}\t  {2}\t  {3}\t  \r\n", "Field URI", "UIName", "Applicable Cons", "List of Cons");
                    logSB.Insert(0, title);

                    return logSB.ToString();
                }
            }

            protected override void SameOperation(INode node)
            {
                // Non-field nodes such as sets and records add nothing.
                if (!(node is IField))
                {
                    return;
                }

                IField uiField = node as IField;

                if (uiField.IsPotentialMVOConsInapplicable)
                {
                    // Y only when ConApplicable is non-null and has at least one entry; a null or
                    // empty list gives N.
                    bool applicable = ((INodeConstraint)uiField).ConApplicable != null && ((INodeConstraint)uiField).ConApplicable.Count > 0;

                    string result = string.Format(CultureInfo.InvariantCulture, " {0} \t  {1}\t  {2}\t  ", uiField.URIName(), uiField.UIName, applicable?"Y":"N");

                    logSB.AppendLine(result);
                }

            }
        }
    }
}
