/*
 * Holds a list of RFConfigItem entries and saves it to, or loads it from, an XML file through
 * XmlSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace BL.RFHooks
{
    public class RFConfigurator
    {
        public List<RFConfigItem> RFConfigItemList { get; set; }

        public void Serialize(string xmlFilePath)
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            //Create Dir if not exist
            string directory = Path.GetDirectoryName(xmlFilePath);
            // A bare file name has an empty directory part, so nothing is created and the file is
            // written to the current directory.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            using (Stream stream = new FileStream(xmlFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // OpenOrCreate keeps any existing bytes, so truncating first stops a shorter new
                // document from leaving old trailing XML behind.
                stream.SetLength(0);
                serializer.Serialize(stream, this);
                stream.Flush();
            }
        }

        public static RFConfigurator DeserializeFrom(string xmlFilePath)
        {
            RFConfigurator m_rfConfig;
            XmlSerializer serializer = new XmlSerializer(typeof(RFConfigurator));
            // Opened read-only with FileMode.Open, so a missing file throws FileNotFoundException
            // rather than yielding an empty configuration.
            using (Stream stream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                m_rfConfig = (RFConfigurator)serializer.Deserialize(stream);
            }
            return m_rfConfig;
        }

    }
}
