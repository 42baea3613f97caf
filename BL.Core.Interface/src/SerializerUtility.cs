using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace BL.Core.Interface
{
    public static class SerializerUtility
    {
        private static readonly System.Text.Encoding Encoding;
        private static readonly IFormatter SelSerializer;

        static SerializerUtility()
        {
            Encoding = new System.Text.UTF8Encoding();

            SelSerializer = new NetDataContractSerializer()
            {
                AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
            };
        }

        /// <summary>
        /// Serializes an object to a string
        /// </summary>
        /// <param name="obj">The object to be serialized</param>
        /// <returns>the serialized object in string format</returns>
        public static string Serialize(Object obj)
        {
            using (System.IO.MemoryStream sourceStream = new System.IO.MemoryStream())
            {
                SelSerializer.Serialize(sourceStream, obj);
                return Encoding.GetString(sourceStream.ToArray());
            }
        }

        /// <summary>
        /// Deserialize an object stream to object.
        /// </summary>
        /// <param name="s">the serialized object in string format</param>
        /// <returns>the object been deserialized</returns>
        public static Object Deserialize(string s)
        {
            using (System.IO.MemoryStream sourceStream = new System.IO.MemoryStream(Encoding.GetBytes(s)))
            {
                return SelSerializer.Deserialize(sourceStream);
            }
        }

        /// <summary>
        /// Serializes an object to the specifed XML file.
        /// </summary>
        /// <param name="xmlFilePath">the specified XML file path</param>
        /// <param name="type">the object type</param>
        /// <param name="obj">object to be serialized</param>
        public static void SerializeToXmlFile(string xmlFilePath, Type type, Object obj)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(type);

            if (!string.IsNullOrEmpty(Path.GetDirectoryName(xmlFilePath)) && !Directory.Exists(Path.GetDirectoryName(xmlFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(xmlFilePath));
            }

            using (System.IO.Stream sourceStream = new FileStream(xmlFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                sourceStream.SetLength(0);
                serializer.Serialize(sourceStream, obj);
                sourceStream.Flush();
            }
        }

        /// <summary>
        /// Deserializes an object from the specified XML file.
        /// </summary>
        /// <param name="xmlFilePath">the specified XML file path</param>
        /// <param name="type">the object type</param>
        /// <returns>object been deserialized from the XML file</returns>
        public static Object DeserializeFromXmlFile(string xmlFilePath, Type type)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(type);

            using (System.IO.Stream sourceStream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                return serializer.Deserialize(sourceStream);
            }
        }

        /// <summary>
        /// Deserializes an object from a XML stream
        /// </summary>
        /// <param name="stream">the stream to be deserialized</param>
        /// <param name="type">the object type</param>
        /// <returns>the object been deserialized</returns>
        public static Object DeserializeFromXmlStream(Stream stream, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            return serializer.Deserialize(stream);
        }
    }
}
