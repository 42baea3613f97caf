// Stand-in for the outside library Pritatro.CommonCPS.CommonContract: reads objects from DataContract XML and writes them to
// XML files.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Pritatro.CommonCPS.CommonContract
{
    public static partial class Serializer
    {
        /// <summary>
        /// The object of the given type that the DataContract XML holds; null for an empty string.
        /// </summary>
        public static object Deserialize_DataContract_FromXML(string xml, Type type)
        {
            if (string.IsNullOrEmpty(xml))
                return null;

            using (StringReader text = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(text, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
            {
                return new DataContractSerializer(type).ReadObject(reader);
            }
        }

        /// <summary>
        /// Writes the object as indented DataContract XML to the file.
        /// </summary>
        public static void Serialize_DataContract_ToXMLFile(object instance, string filePath)
        {
            using (XmlWriter writer = XmlWriter.Create(filePath, new XmlWriterSettings { Indent = true }))
            {
                new DataContractSerializer(instance.GetType()).WriteObject(writer, instance);
            }
        }
    }
}
