/*
 * Static helpers for XML serialization of a list of fields; only writing does anything, and each
 * field is serialized by an XmlSerializer built for its runtime type.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BL.Compile.Interface;

namespace BL.Compile.Definitions.CPElement
{
    internal class RepeatableItemSerializeHelper
    {
        public static XmlSchema GetSchema()
        {
            return null;
        }

        public static void ReadXml(XmlReader reader)
        {
        }

        public static void WriteXml(XmlWriter writer, List<ICPField> CPFields)
        {
            foreach (var cpField in CPFields)
            {
                // A new serializer per field lets differently typed fields in one list each
                // serialize as their own class.
                var serializer = new XmlSerializer(cpField.GetType());
                serializer.Serialize(writer, cpField);
            }
        }
    }
}
