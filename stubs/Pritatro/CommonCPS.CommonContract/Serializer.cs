// Stand-in for the outside library Pritatro.CommonCPS.CommonContract: reads the zipped XML strings in which the DB
// keeps objects (base64 of the GZip of the XmlSerializer text).
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.CommonContract
{
    public static partial class Serializer
    {
        #region public method
        /// <summary>
        /// The object of the given type that the string holds; null for an empty string.
        /// </summary>
        public static object Deserialize_FromXMLZipString(string zipString, Type type)
        {
            if (string.IsNullOrEmpty(zipString))
                return null;

            using (MemoryStream zipped = new MemoryStream(Convert.FromBase64String(zipString)))
            using (GZipStream unzipped = new GZipStream(zipped, CompressionMode.Decompress))
            using (XmlReader reader = XmlReader.Create(unzipped, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
        #endregion
    }
}
