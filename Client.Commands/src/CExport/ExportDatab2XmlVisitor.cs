/*
 * Visitor that renders the visited tree as nested XML-like text. Root, record and record-set
 * headers each open a Node element with a Type of Root, Record or RecSet. The matching Visit
 * methods close it with </Node>, so nesting follows the order in which the traversal calls header
 * and closing methods. Each field becomes a self-closing Field element with its name, its
 * culture-insensitive value and a type label. Records are named by UUID, and record sets by name
 * along with MaxPoolNum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BL.Core.Interface;

namespace Client.Commands.CExport
{
    class ExportDatab2XmlVisitor : Visitor
    {
        StringBuilder sb = new StringBuilder();

        public ExportDatab2XmlVisitor()
        {

        }

        public string Result
        {
            get
            {
                return sb.ToString();
            }
        }

        #region overrides of Visitor
        public override void VisitField(IField a)
        {
            string type = string.Empty;
            // The first matching interface wins in the order Bool, Numeric, List, Ref, String. A
            // field that matches none of them is written with an empty Type.
            if (a is IBoolField)
            {
                type = "Bool";
            }
            else if (a is INumericField)
            {
                type = "Numeric";

            }
            else if (a is IListField)
            {
                type = "List";

            }
            else if (a is IRefField)
            {
                type = "Ref";

            }
            else if (a is IStrField)
            {
                type = "String";
            }

            // For example, a boolean field named "Flag" with value "True" becomes a Field line
            // with name "Flag", Value "True" and Type "Bool". The value is inserted as the string
            // it holds.
            string result = string.Format(CultureInfo.InvariantCulture, "<Field name=\"{0}\" Value=\"{1}\" Type=\"{2}\" />", a.Name, a.StrValueCultureInsensitive, type);


            this.sb.Append(result);
            this.sb.AppendLine();
        }

        public override void VisitRootNodeHeader(INodeSet root)
        {
            string nodeType = "Root";
            string result = string.Format(CultureInfo.InvariantCulture, "<Node  name=\"{0}\"  Type=\"{1}\" >", root.Name, nodeType);
            this.sb.Append(result);
            this.sb.AppendLine();
        }

        public override void VisitRootNode(INodeSet set)
        {
            this.sb.Append("</Node>");
            this.sb.AppendLine(); 
        }

        public override void VisitRecordHeader(IRecord set)
        {
            string nodeType = "Record";
            // Records are named by UUID rather than by a display name, so each opening tag
            // identifies exactly one record.
            string result = string.Format(CultureInfo.InvariantCulture, "<Node name=\"{0}\"  Type=\"{1}\" >", set.UUID, nodeType);
            this.sb.Append(result);
            this.sb.AppendLine();
        }

        public override void VisitRecord(IRecord set)
        {
            this.sb.Append("</Node>");
            this.sb.AppendLine(); 
        }

        public override void VisitRecSetHeader(IRecSet set)
        {

            string nodeType = "RecSet";
            // MaxPool is present only on record-set nodes.
            string result = string.Format(CultureInfo.InvariantCulture, "<Node name=\"{0}\"  Type=\"{1}\" MaxPool=\"{2}\" >", set.Name, nodeType, set.MaxPoolNum);
            this.sb.Append(result);
            this.sb.AppendLine();
        }


       

        public override void VisitRecSet(IRecSet set)
        {
            this.sb.Append("</Node>");
            this.sb.AppendLine();

        }



        #endregion
    }
}
