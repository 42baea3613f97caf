/*
 * Serializes a CP document into indented XML held in memory while the visitor walks it. Each Visit
 * or BeginVisit call opens an element and the matching EndVisit call closes it. The result is a
 * Codeplug root that wraps BLOCK elements, which in turn wrap BLOCK_RECORD and LIST_ENTRY
 * elements, with FIELD elements written whole as leaves. The writer and its MemoryStream are state
 * for a single traversal, and CPXML is complete only after EndVisitDocument has flushed the
 * writer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;

namespace BL.Compile.Service.CPVisitors
{
    class ExportCPDoc2XMLVisitor : CPAVisitor
    {
        /// <summary>
        /// Backing buffer that the writer fills; CPXML decodes its full contents on every read.
        /// </summary>
        private MemoryStream ms = new MemoryStream();
        private XmlWriter xmlWriter;
        public string CPXML
        {
            get
            {
                // Decodes the whole buffer as UTF-8; text still held inside the XmlWriter before
                // the flush in EndVisitDocument is not yet in the stream.
                return UTF8Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public ExportCPDoc2XMLVisitor()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // UTF8Encoding(false) writes no byte-order mark, so the decoded CPXML string does not
            // begin with a BOM character.
            settings.Encoding = new UTF8Encoding(false);
            settings.NewLineChars = Environment.NewLine;
            this.xmlWriter = XmlWriter.Create(ms, settings);
        }

        #region CPVisitor implementation

        public override object VisitDocument(ICPDocument cPDocument, object context)
        {
            // Writes the XML declaration and opens the root, which must happen before any block,
            // record or field element is written.
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("Codeplug");

            return context;
        }

        public override object EndVisitDocument(ICPDocument cPDocument, object context)
        {
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            // Flush pushes the buffered text into the MemoryStream so that CPXML sees the finished
            // document.
            xmlWriter.Flush();

            return context;
        }


        public override object VisitBlockType(BL.Compile.Interface.ICPBlockType blk, object context)
        {
            xmlWriter.WriteStartElement("BLOCK");
            // Spaces become underscores, so a block named "Scan List" is written as
            // Name="Scan_List".
            xmlWriter.WriteAttributeString("Name", blk.Name.Replace(" ", "_"));

            return context;
        }

        public override object EndVisitBlockType(BL.Compile.Interface.ICPBlockType blk, object context)
        {
            xmlWriter.WriteEndElement();
            return context;
        }

        public override object BeginVisitRecord(BL.Compile.Interface.ICPRecord record, object context)
        {
            xmlWriter.WriteStartElement("BLOCK_RECORD");
            xmlWriter.WriteAttributeString("Index", System.Convert.ToString(record.Index, System.Globalization.CultureInfo.InvariantCulture));

            return context;
        }

        public override object EndVisitRecord(BL.Compile.Interface.ICPRecord record, object context)
        {
            xmlWriter.WriteEndElement();
            return context;
        }

        public override object BeginVisitListEntry(BL.Compile.Interface.ICPListEntry entry, object context)
        {
            xmlWriter.WriteStartElement("LIST_ENTRY");
            xmlWriter.WriteAttributeString("Index", System.Convert.ToString(entry.Index, System.Globalization.CultureInfo.InvariantCulture));

            return context;
        }

        public override object EndVisitListEntry(BL.Compile.Interface.ICPListEntry entry, object context)
        {
            xmlWriter.WriteEndElement();
            return base.EndVisitListEntry(entry, context);
        }

        public override object VisitField(BL.Compile.Interface.ICPField field, object context)
        {
            xmlWriter.WriteStartElement("FIELD");
            xmlWriter.WriteAttributeString("Name", field.FieldName.Replace(" ", "_"));
            xmlWriter.WriteAttributeString("Value", System.Convert.ToString(field.CPValue, System.Globalization.CultureInfo.InvariantCulture));
            // Closing the element straight after its attributes makes FIELD an empty element with
            // no children.
            xmlWriter.WriteEndElement();

            return base.VisitField(field, context);
        } 
        #endregion
    }
}
