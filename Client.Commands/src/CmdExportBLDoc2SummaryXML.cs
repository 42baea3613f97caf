/*
 * Exports the open document as a summary XML file. The menu command first checks that a document
 * with a configuration set is loaded. It then asks for a target path, walks the document tree with
 * a visitor that builds XML as text, and parses and saves that text. In both visitor classes, each
 * header method opens a Node element and the matching Visit method closes it, so the nesting of
 * the output follows the traversal order that Accept drives. A separate visitor class also offers
 * a static recursive listing of record sets and fields, built from definition records.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using BL.Core.Interface;
using Node = BL.Core.BLNode;
using Client.Controller;
using System.Windows.Forms;
namespace Client.Commands
{
    public class CmdExportBLDoc2SummaryXML : IMenuCommand
    {
        #region IMenuCommand Members

        /// <summary>
        /// The command is enabled only when the controller holds a document and that document has a
        /// configuration set. If either is null, it is disabled.
        /// </summary>
        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;
                
            if (PureUIControllerSingleTon.Instance.BLDocument.ConfigurationSet == null)
                return false;
            else
                return true;
        }

        public void DoAction(object arg)
        {
            // The dialog result is not read. A cancelled dialog leaves FileName at its empty
            // default, so the emptiness check below acts as the cancel test.
            SaveFileDialog fd = new SaveFileDialog();
            fd.Filter = "XML Files (*.xml)|*.xml";
            fd.ShowDialog();

            if (!string.IsNullOrEmpty(fd.FileName))
            {
                // A new visitor is needed for each export because it appends to its own builder,
                // so a reused one would carry text from an earlier run.
                ExportBLDoc2SummaryXMLVisitor visitor = new ExportBLDoc2SummaryXMLVisitor();
                PureUIControllerSingleTon.Instance.BLDocument.Root.Accept(visitor);
                // ToXML parses the accumulated text, so malformed markup throws here and the
                // success message is never shown.
                visitor.ToXML(fd.FileName);
                System.Windows.Forms.MessageBox.Show("Export Document to Summary XML done!");
            }
            
        }
        #endregion
    }
    /// <summary>
    /// Writes Node and Field markup as text. VisitRecSetHeader opens a RecSet Node and VisitRecSet
    /// closes it, and a record header opens a Node named by the record's UUID.
    /// </summary>
    class DocumentStructure2XMLVisitor : Visitor
    {
        StringBuilder sb = new StringBuilder();

        public string Result
        {
            get
            {
                return sb.ToString();
            }
        }

        /// <summary>
        /// Lists the configuration set's definition children at the top level, then wraps the radio
        /// set's definition children in a Node named "Radios" of type RecSet. The returned text can
        /// therefore hold several top-level elements.
        /// </summary>
        public static string GetDocumentStructure(IBLDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            GetStructure(((IRecSetInternal)doc.ConfigurationSet).DefRecord, sb);
            string nodeType = NDType.RecSet.ToString();
            string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        @"<Node name=""{0}""  Type=""{1}"" >", "Radios", nodeType);
            sb.Append(nodeString);
            sb.AppendLine();
            GetStructure(((IRecSetInternal)doc.RadioSet).DefRecord, sb);
            sb.AppendLine(@"</Node>");
            return sb.ToString();
        }

        /// <summary>
        /// Walks each child of the record. A record set becomes a Node listing its DefRecord
        /// children: nested record sets recurse through GetStructure, and fields become
        /// self-closing Field elements. For example, children [field A, set S holding field B] give
        /// Field A, then Node S containing Field B.
        /// </summary>
        private static void GetStructure(IRecord record, StringBuilder res)
        {
            foreach (Node n in record.Children)
            {
                if (n is IRecSet)
                {
                    string nodeType = NDType.RecSet.ToString();
                    string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                       @"<Node name=""{0}""  Type=""{1}"" >", n.Name, nodeType);
                    res.Append(nodeString);
                    res.AppendLine();
                    foreach (Node itemNode in ((IRecSetInternal)(n)).DefRecord.Children)
                    {
                        if (itemNode is IRecSet)
                        {
                            nodeType = NDType.RecSet.ToString();
                            nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                               @"<Node name=""{0}""  Type=""{1}"" >", itemNode.Name, nodeType);
                            res.Append(nodeString);
                            res.AppendLine();
                            GetStructure(((IRecSetInternal)(itemNode)).DefRecord, res);
                            res.AppendLine(@"</Node>");
                        }
                        if (itemNode is IField)
                        {
                            // The type stays empty when the field matches none of the listed
                            // interfaces. Only the first matching interface in this order decides
                            // the type.
                            nodeType = string.Empty;
                            if (itemNode is IBoolField)
                                nodeType = "Bool";
                            else if (itemNode is INumericField)
                                nodeType = "Numeric";
                            else if (itemNode is IListField)
                                nodeType = "List";
                            else if (itemNode is IRefField)
                                nodeType = "Ref";
                            else if (itemNode is IStrField)
                                nodeType = "String";
                            nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                           @"<Field name=""{0}"" Value=""{1}"" Type=""{2}"" />", itemNode.Name, ((IField)itemNode).CPValue, nodeType);
                            res.Append(nodeString);
                            res.AppendLine();
                        }
                    }
                    // Closes the Node opened for n once all of its definition children have been
                    // written.
                    res.Append(@"</Node>");
                    res.AppendLine();
                }
                // A field sitting directly in the record, rather than inside a record set, is
                // written at the current nesting level.
                if (n is IField)
                {
                    string nodeType = string.Empty;
                    if (n is IBoolField)
                        nodeType = "Bool";
                    else if (n is INumericField)
                        nodeType = "Numeric";
                    else if (n is IListField)
                        nodeType = "List";
                    else if (n is IRefField)
                        nodeType = "Ref";
                    else if (n is IStrField)
                        nodeType = "String";
                    string xmlstr = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                           @"<Field name=""{0}"" Value=""{1}"" Type=""{2}"" />", n.Name, ((IField)n).CPValue, nodeType);
                    res.Append(xmlstr);
                    res.AppendLine();
                }
            }
        }

        public override void VisitField(IField field)
        {
            string nodeType = string.Empty;
            if (field is IBoolField)
                nodeType = "Bool";
            else if (field is INumericField)
                nodeType = "Numeric";
            else if (field is IListField)
                nodeType = "List";
            else if (field is IRefField)
                nodeType = "Ref";
            else if (field is IStrField)
                nodeType = "String";
            // Field nodes are cast to Node to read their Name, so each visited field must also be
            // a Node.
            string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                           @"<Field name=""{0}"" Value=""{1}"" Type=""{2}"" />", 
                            ((Node)field).Name, field.CPValue, nodeType);
            sb.Append(nodeString);
            sb.AppendLine();
        }

        public override void VisitRecordHeader(IRecord set)
        {
            string nodeType = NDType.Record.ToString();
            string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture, 
                @"<Node name=""{0}""  Type=""{1}"" >", set.UUID, nodeType);
            sb.Append(nodeString);
            sb.AppendLine();
        }
        public override void VisitRecSetHeader(IRecSet set)
        {
            string nodeType = NDType.RecSet.ToString();
            string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture, 
                    @"<Node name=""{0}""  Type=""{1}"" >", set.Name, nodeType);
            sb.Append(nodeString);
            sb.AppendLine();
        }
        /// <summary>
        /// This is the closing half of VisitRecSetHeader and ends the RecSet Node it opened.
        /// </summary>
        public override void VisitRecSet(IRecSet set)
        {
            sb.Append("</Node>");
            sb.AppendLine();
        }
      
    }
    /// <summary>
    /// Produces a Root Node holding RecSet Nodes, which hold Record Nodes indexed by RecNum, which
    /// hold Field elements for key fields.
    /// </summary>
    public class ExportBLDoc2SummaryXMLVisitor : Visitor
    {
        StringBuilder sb = new StringBuilder();

        public string Result
        {
            get
            {
                return sb.ToString();
            }
        }

        /// <summary>
        /// LoadXml needs exactly one root element. The Root Node pair provides it when traversal
        /// starts at the document root, as DoAction does. Save then writes the parsed document to
        /// the path.
        /// </summary>
        public void ToXML(string path)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(Result);
            xdoc.Save(path);
        }

        public override void VisitField(IField field)
        {
            // The culture-insensitive string keeps values such as numbers in the same form
            // whatever the user's regional settings.
            string value = field.StrValueCultureInsensitive;
            string nodeType = string.Empty;
            if (field is IBoolField)
                nodeType = "Bool";
            else if (field is INumericField)
                nodeType = "Numeric";
            else if (field is IListField)
                nodeType = "List";
            else if (field is IRefField)
            {
                nodeType = "Ref";
                // When a reference field has a selected record, its Value becomes that record's
                // RecNum; for example, RecNum 3 gives Value="3". With no selection, the
                // culture-insensitive string is kept.
                if (((IRefField)field).SelRecord != null)
                    value = Convert.ToString( ((IRefField)field).SelRecord.RecNum);
            }
            else if (field is IStrField)
                nodeType = "String";
            // SecurityElement.Escape turns &, <, >, double quotes and apostrophes in the value
            // into entities, so the value cannot end the attribute early.
            string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                           @"<Field name=""{0}"" Value=""{1}"" Type=""{2}"" />",
                            ((Node)field).Name, System.Security.SecurityElement.Escape(value), nodeType);
            // Only key fields are written, and a key field named SetName is skipped. All other
            // fields produce no output, although their text is still formatted above.
            if(field.IsKeyField && ((Node)field).Name !="SetName")
            {
                sb.Append(nodeString);
                sb.AppendLine();
            }
          
        }

        /// <summary>
        /// Opens the outermost element. VisitRootNode closes it after all descendants have been
        /// visited.
        /// </summary>
        public override void VisitRootNodeHeader(INodeSet set)
        {
            string nodeType ="Root";
            string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    @"<Node name=""{0}""  Type=""{1}"" >", set.Name, nodeType);
            sb.Append(nodeString);
            sb.AppendLine();
        }
        public override void VisitRootNode(INodeSet set)
        {
            sb.Append("</Node>");
            sb.AppendLine();
        }
        public override void VisitRecordHeader(IRecord set)
        {
            string nodeType = NDType.Record.ToString();
            // Records carry their RecNum in an Index attribute rather than a name, so sibling
            // records are told apart by number.
            string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                @"<Node Index=""{0}"" Type=""{1}"" >", set.RecNum, nodeType);
            sb.Append(nodeString);
            sb.AppendLine();
        }
        /// <summary>
        /// Closes the Record Node opened in VisitRecordHeader, after that record's fields and
        /// nested sets.
        /// </summary>
        public override void VisitRecord(IRecord set)
        {
            sb.Append("</Node>");
            sb.AppendLine();
        }
        public override void VisitRecSetHeader(IRecSet set)
        {
            string nodeType = NDType.RecSet.ToString();
            string nodeString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    @"<Node name=""{0}""  Type=""{1}"" >", set.Name, nodeType);
            sb.Append(nodeString);
            sb.AppendLine();
        }
        /// <summary>
        /// Closes the RecSet Node opened in VisitRecSetHeader, after all of its records.
        /// </summary>
        public override void VisitRecSet(IRecSet set)
        {
            sb.Append("</Node>");
            sb.AppendLine();
        }
    }
}
