using System.IO;
using System.Text;
using System.Xml;

namespace CommonUtility
{
    /// <summary>
    /// The text form of the XML files written to TELTERA devices.
    /// </summary>
    public static class TELTERAXmlUtility
    {
        #region public method
        /// <summary>
        /// The document as indented UTF-8 text (without a byte order mark), with its own declaration.
        /// </summary>
        public static string FormatXmlDocument(XmlDocument document)
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                Encoding = new UTF8Encoding(false)
            };
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    document.Save(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
        #endregion
    }
}
