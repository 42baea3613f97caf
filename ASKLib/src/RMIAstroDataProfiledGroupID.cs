/*
 * Holds a versioned list of integer data group IDs and converts it to and from XML with
 * XmlSerializer. The string constructor deserializes a temporary instance and copies its Version
 * and Recset, and ToXML serializes the current instance. In both directions, errors are rethrown
 * with a resource-text prefix. TrkSysID is a separate read-only pairing of a key type with a
 * system ID.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Pritatro.CommonCPS.ResourceRepository;

namespace ASKLib
{
    [Serializable]
    public class AstroDataProfTrunkingGroupgIDs
    {
        public int Version
        {
            get;
            set;
        }

        public Collection<Astro25DataGroupID> Recset
        {
            get;
            set;
        }

        private XmlSerializer x = new XmlSerializer(typeof(AstroDataProfTrunkingGroupgIDs));
        /// <summary>
        /// Internal, so code outside this assembly gets an empty instance only by passing a blank
        /// string to the public constructor.
        /// </summary>
        internal AstroDataProfTrunkingGroupgIDs()
        {
            this.Version = 1;
            this.Recset = new Collection<Astro25DataGroupID>();
        }

        public AstroDataProfTrunkingGroupgIDs(string xmlData)
        {
            // Null, empty or whitespace-only text is not an error: it gives version 1 with an
            // empty list.
            if (!string.IsNullOrWhiteSpace(xmlData))
            {
                try
                {
                    using (MemoryStream sr = new MemoryStream(Encoding.UTF8.GetBytes(xmlData)))
                    {
                        sr.Flush();
                        sr.Position = 0;

                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        //Load xml document
                        doc.Load(sr);
                        XmlNodeReader reader = new XmlNodeReader(doc.DocumentElement);
                        AstroDataProfTrunkingGroupgIDs tempFl = (AstroDataProfTrunkingGroupgIDs)x.Deserialize(reader);
                        this.Version = tempFl.Version;
                        this.Recset = tempFl.Recset;
                    }
                }
                catch (Exception ex)
                {
                    // The resource text is put in front of the inner message; a DataGroupID
                    // attribute that is not an integer, for instance, ends up here.
                    throw new Exception(Resources.RMSU_Error_Deserialize_TrkGroupIDs + ex.Message);
                }
            }
            else
            {
                this.Version = 1;
                this.Recset = new Collection<Astro25DataGroupID>();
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
                    ns.Add("", "");

                    x.Serialize(sw, this, ns);
                    theXml = Encoding.UTF8.GetString(sw.ToArray());
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.RMSU_Error_Serialize_TrkGroupIDs + ex.Message);
            }
            return theXml;
        }
    }

    [Serializable]
    [XmlType("Node")]
    public class Astro25DataGroupID
    {
        /// <summary>
        /// Written as an integer attribute, so each item appears inside Recset as a Node element
        /// carrying a DataGroupID attribute.
        /// </summary>
        [XmlAttribute]
        public int DataGroupID { get; set; }
    }

    /// <summary>
    /// Both values are set only through the internal constructor and exposed read-only, so an
    /// instance never changes once built.
    /// </summary>
    public class TrkSysID
    {
        private ASK.Interface.KeyType uKeyType;
        private int id;

        internal TrkSysID(ASK.Interface.KeyType sysKeyType, int sysId)
        {
            uKeyType = sysKeyType;
            id = sysId;
        }

        internal ASK.Interface.KeyType SystemKeyType
        {
            get { return uKeyType; }
        }

        internal int ID
        {
            get { return id; }
        }
    }
}
