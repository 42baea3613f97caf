/*
 * Visitor that writes the document as XML-like fragments to files, one per table-type record set,
 * through ObsXmLUtility.WriteToFile. It also collects reference fields for a separate summary
 * file. _lastSetType holds the name of the current table and is empty until the first table header
 * arrives. While it is empty, record and set headers and footers are dropped. When another table
 * header comes in, the buffer built for the previous table is written under that table's name and
 * then cleared. The last table's buffer is not written by the visitor; it remains available
 * through Result. WriteReferSummary should be called after the traversal so that relList is
 * complete.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BL.Core.Interface;

namespace Client.Commands.CExport
{
	class ExportDatab2XmlFileVisitor:Visitor
    {
        /// <summary>
        /// Holds only reference fields whose value is a unique record identifier; AddReferFieldData
        /// filters them.
        /// </summary>
        private readonly IList<IRefField> relList = new List<IRefField>();

        /// <summary>
        /// Writes one Record line per collected reference field, wrapped in a Table element, to a
        /// file named "ReferRelationship".
        /// </summary>
        public void WriteReferSummary()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<Table>");

            foreach (IRefField iRefField in relList)
            {
                string tableName;
                // A table-type set is named by itself. Any other set is named as its parent set
                // plus "." plus its own name, both converted, for example "Parent.Child".
                if (iRefField.RecSet.RecSetType == SetType.Table)
                {
                    tableName = ObsXmLUtility.ConvertSetName(iRefField.RecSet.Name);
                }
                else
                {
                    tableName = ObsXmLUtility.ConvertSetName(iRefField.RecSet.RecSet.Name) + "." + ObsXmLUtility.ConvertSetName(iRefField.RecSet.Name);
                }

                string columnName = ObsXmLUtility.ConvertFieldName(iRefField);
                string referSetName = ObsXmLUtility.ConvertSetName(iRefField.CurReferSetType);

                // The field's parent is taken as an IRecord to supply its UUID. The raw reference
                // value becomes ReferRecord.
                string result = string.Format(CultureInfo.InvariantCulture, "<Record Table=\"{0}\" Record=\"{1}\" Column=\"{2}\"  ReferTable= \"{3}\"  ReferRecord=\"{4}\" />", tableName, (iRefField.Parent as IRecord).UUID, columnName, referSetName, iRefField.StrValueCultureInsensitive);

                sb.AppendLine(result);
                
            }


            sb.AppendLine("</Table>");

            ObsXmLUtility.WriteToFile("ReferRelationship", sb.ToString());
        }

        public string Result
        {
            get
            {
                // Holds only the fragment for the table currently being built; earlier tables have
                // already been flushed to files and cleared.
                return topSetLog.ToString();
            }
        }

        StringBuilder topSetLog = new StringBuilder();
        string _lastSetType = string.Empty;

        public override void VisitField(IField a)
        {
            // These three fields are never exported, neither as columns nor as references.
            if (a.Name == "SetName" || a.Name == "LastModifiedDate" || a.Name == "Comments")
            {
                return;
            }
            string fieldResult = string.Empty;

            // Unlike the header and footer handlers, this method does not check _lastSetType, so
            // fields visited before the first table still go into the buffer.
            if (a is IRefField)
            {
                AddReferFieldData(a as IRefField);

                var value = a.StrValueCultureInsensitive;
                // A reference value that is not a unique record identifier is written as "None";
                // such a field is also left out of relList.
                if(!ElementValueExtensions.IsUnqiueRecordIdentifier(value))
                {
                    value = "None";
                }

                fieldResult = string.Format(CultureInfo.InvariantCulture, "<Column name=\"{0}\" Value=\"{1}\"  />", ObsXmLUtility.ConvertFieldName(a), value);
            }
            else
            {
                fieldResult = string.Format(CultureInfo.InvariantCulture, "<Column name=\"{0}\"  />", ObsXmLUtility.ConvertFieldName(a));
            }

            this.topSetLog.Append(fieldResult);
            this.topSetLog.AppendLine();
        }


        public void AddReferFieldData(IRefField refField)
        {            
            
            if (ElementValueExtensions.IsUnqiueRecordIdentifier(refField.StrValueCultureInsensitive))
            {
                relList.Add(refField);
            }        
        }

        public override void VisitRecordHeader(IRecord set)
        {
            // Records met before the first table header are not opened; VisitRecord skips their
            // closing tag in the same way.
            if (string.IsNullOrEmpty(_lastSetType))
            {
                return;
            }
            string result = string.Format(CultureInfo.InvariantCulture, "<Record name=\"{0}\"  >",  set.UUID);

            this.topSetLog.Append(result);
            this.topSetLog.AppendLine();
        }

        public override void VisitRecord(IRecord set)
        {

            if (string.IsNullOrEmpty(_lastSetType))
            {
                return;
            }

            this.topSetLog.Append("</Record>");
            this.topSetLog.AppendLine();

        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            // Before any table has been seen, non-table sets are dropped, so the first fragment
            // starts at a table.
            if (string.IsNullOrEmpty(_lastSetType))
            {
                if (set.RecSetType != SetType.Table)
                {
                    return;
                }
            }


            // The flush happens before the new table's opening tag is appended. Each file
            // therefore holds one table's opening tag, its contents and its closing tag, the
            // closing tag having been appended before the next header.
            if (set.RecSetType == SetType.Table)
            {
                if (!string.IsNullOrEmpty(_lastSetType))
                {
                    ObsXmLUtility.WriteToFile(_lastSetType, this.topSetLog.ToString());
                    this.topSetLog.Clear();
                }

                // Nested non-table sets leave _lastSetType unchanged, so they stay inside their
                // enclosing table's fragment.
                _lastSetType = set.Name;
            }

            string result = string.Format(CultureInfo.InvariantCulture, "<Table name=\"{0}\"   >", ObsXmLUtility.ConvertSetName(set.Name));
            this.topSetLog.Append(result);

            this.topSetLog.AppendLine();

            
        }

        


        public override void VisitRecSet(IRecSet set)
        {
            // A closing tag is written only once a table has started, matching the header logic
            // for sets seen before the first table.
            if (string.IsNullOrEmpty(_lastSetType))
            {
                return;
            }

            this.topSetLog.Append("</Table>");
            this.topSetLog.AppendLine();
           

        }

    }
}
