// Stand-in for the outside library Pritatro.CommonCPS.Common.CommonUtility: reading and writing objects as files,
// through the data contract serializer (the program's data files: cruncher files) or XmlSerializer (exports).
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    public static class ObjectSeralizeUtility
    {
        #region public method
        public static T DataContract_DeserializeFromFile<T>(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }

        public static T DeserializeFromFile<T>(string filePath)
        {
            return DataContract_DeserializeFromFile<T>(filePath);
        }

        public static void SerializeToFile<T>(string filePath, T obj)
        {
            using (FileStream stream = File.Create(filePath))
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, obj);
            }
        }

        public static void XmlSerializeToFile<T>(string filePath, T obj)
        {
            File.WriteAllBytes(filePath, XmlSerialize(obj));
        }

        public static byte[] XmlSerialize<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new XmlSerializer(obj == null ? typeof(T) : obj.GetType()).Serialize(stream, obj);
                return stream.ToArray();
            }
        }
        #endregion
    }
}
