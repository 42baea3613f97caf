/*
 * Converts between XML text and arrays of entities of a given type using XmlSerializer, with the
 * array type T[] as the root. Reading parses the text into an XmlDocument first and deserializes
 * from its root element; writing serializes into memory and decodes the bytes as UTF-8.
 */
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System;
namespace CommonUtility.Utilities
{
    public class Serializer
    {
        public static T[] XMLToEntityCollections<T>(String xmlData)
        {
            // Empty or whitespace-only input returns null rather than an empty array.
            if (!string.IsNullOrWhiteSpace(xmlData))
            {
                try
                {
                    using (System.IO.MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xmlData)))
                    {
                        memoryStream.Flush();
                        // Rewinds the stream so Load reads the bytes from the start.
                        memoryStream.Position = 0;
                        XmlSerializer ser = new XmlSerializer(typeof(T[]));
                        var xdoc = new XmlDocument();
                        // With no resolver set, loading the document does not fetch external
                        // entities or DTDs that the XML references.
                        xdoc.XmlResolver = null;
                        xdoc.Load(memoryStream);
                        using (XmlNodeReader reader = new XmlNodeReader(xdoc.DocumentElement))
                        {
                            return ser.Deserialize(reader) as T[];
                        }
                    }
                }
                catch
                {
                    throw;
                }
            }
            return null;
        }

        public static string EntityCollectionsToXML<T>(T[] obj)
        {
            string retVal = null;

            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(T[]));
                using (System.IO.MemoryStream writer = new System.IO.MemoryStream())
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // An empty prefix and namespace replace the default xsi and xsd declarations
                    // on the root element.
                    ns.Add("", "");
                    ser.Serialize(writer, obj, ns);

                    //Get the bytes from the MemoryStream and decode them as UTF8
                    retVal = Encoding.UTF8.GetString(writer.ToArray());
                    writer.Close();
                }
            }
            catch
            {
                throw;
            }
            return retVal;
        }
    }
}
