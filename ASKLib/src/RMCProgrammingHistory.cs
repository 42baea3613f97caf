/*
 * Holds a versioned list of records, each a serial number with its last programming time, and
 * converts the list to and from XML with XmlSerializer. The string constructor parses the text
 * into an XmlDocument, deserializes a temporary instance from its root element, and takes over
 * that instance's Version and Recset. ToXML writes the current state back out. Blank input yields
 * an empty list at version 1.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
namespace ASKLib
{
    [Serializable]
    public class AstroASKProgrammingHistory
    {
        public int Version
        {
            get;
            set;
        }

        public Collection<ASKProgrammingHistoryItem> Recset
        {
            get;
            set;
        }

        /// <summary>
        /// Private, so XmlSerializer skips it. Each instance builds its own serializer for this
        /// type, used by both the string constructor and ToXML.
        /// </summary>
        private XmlSerializer x = new XmlSerializer(typeof(AstroASKProgrammingHistory));

        public AstroASKProgrammingHistory()
        {
            this.Version = 1;
            this.Recset = new Collection<ASKProgrammingHistoryItem>();
        }

        public AstroASKProgrammingHistory(string xmlData)
        {
            if (!string.IsNullOrWhiteSpace(xmlData))
            {
                try
                {
                    using (MemoryStream sr = new MemoryStream(Encoding.UTF8.GetBytes(xmlData)))
                    {
                        sr.Flush();
                        sr.Position = 0;

                        XmlDocument doc = new XmlDocument();
                        // With no resolver, the parser does not fetch external DTDs or entities
                        // referenced by the input.
                        doc.XmlResolver = null;
                        // Load xml document
                        doc.Load(sr);
                        XmlNodeReader reader = new XmlNodeReader(doc.DocumentElement);
                        AstroASKProgrammingHistory tempFl = (AstroASKProgrammingHistory)x.Deserialize(reader);
                        this.Version = tempFl.Version;
                        this.Recset = tempFl.Recset;
                    }
                }
                catch (Exception ex)
                {
                    // Any parse or mapping failure surfaces as a plain Exception whose message
                    // carries the inner message; the inner exception itself is not attached.
                    throw new Exception("ASKProgrammingHistory could not be deserialized from XML data: " + ex.Message);
                }
            }
            else
            {
                this.Version = 1;
                this.Recset = new Collection<ASKProgrammingHistoryItem>();
            }
        }

        internal string ToXML()
        {
            string theXml = null;
            try
            {
                using (MemoryStream sw = new MemoryStream())
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // Mapping an empty prefix to an empty namespace stops the xsi and xsd
                    // declarations from being added to the root element.
                    ns.Add("", "");

                    x.Serialize(sw, this, ns);
                    theXml = Encoding.UTF8.GetString(sw.ToArray());
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("ASKProgrammingHistory could not be serialized: " + ex.Message);
            }
            return theXml;
        }
    }

    [Serializable]
    [XmlType("Node")]
    public class ASKProgrammingHistoryItem
    {
        /// <summary>
        /// Both properties are written as attributes of a Node element. LastProgramDateTime is kept
        /// as text, so no date format is enforced here.
        /// </summary>
        [XmlAttribute]
        public string LastProgramDateTime{ get; set; }

        [XmlAttribute]
        public string SerialNumber { get; set; }
    }
}
