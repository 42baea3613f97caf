/*
 * Defines the XML-serializable feature classification, in which a FeatureClassify holds
 * FeatureIdentifiers and each FeatureIdentifier holds its FeatureSetMaps. It also defines the
 * relationship enums and the FeatureMap type, which CompileSettingService fills from its XML
 * resources. FeatureClassify can write itself to a file and be read back with DeserializeFrom.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;

namespace BL.Compile.Metadata
{
    /*
     * 以下定义为BL内部使用的数据结构，定义如何从具体的数据库字段中提取共性信息
     * */
    [Serializable]
    [XmlInclude(typeof(FeatureIdentifier))]
    public class FeatureClassify
    {
        public FeatureClassify()
        {
        }

        private List<FeatureIdentifier> _featureIdentifier = new List<FeatureIdentifier>();
        /// <summary>
        /// Each identifier is written as a repeated FeatureIdentifier element directly under the
        /// root, with no element wrapping the list.
        /// </summary>
        [XmlElement("FeatureIdentifier")]
        public List<FeatureIdentifier> FeatureIdentifierList
        {
            get { return _featureIdentifier; }
            set { _featureIdentifier = value; }
        }

        public void Serialize(string XmlFilePath)
        {
            // The serializer is built from the runtime type, so a subclass instance writes its own
            // members and its own root element.
            XmlSerializer serializaer = new XmlSerializer(this.GetType());
            using (Stream stream = new FileStream(XmlFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // OpenOrCreate keeps any existing content, so the file is truncated first;
                // otherwise a shorter document would leave bytes of the old file after its end.
                stream.SetLength(0);
                serializaer.Serialize(stream, this);
                stream.Flush();
            }
        }

        public static FeatureClassify DeserializeFrom(string filePath)
        {
            // Returns null instead of throwing when the path is null, empty or names no existing
            // file; malformed XML in an existing file still throws.
            if (string.IsNullOrEmpty(filePath) || (!File.Exists(filePath)))
            {
                return null;
            }

            XmlSerializer deserializer = new XmlSerializer(typeof(FeatureClassify));
            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return (FeatureClassify)deserializer.Deserialize(stream);
            }
        }

    }

    [Serializable]
    [XmlInclude(typeof(FeatureSetMap))]
    public class FeatureIdentifier
    {
        public FeatureIdentifier()
        {
        }

        private List<FeatureSetMap> _featureSetMap = new List<FeatureSetMap>();

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("BlockName")]
        public string BlockName { get; set; }


        [XmlElement("FeatureSetMap")]
        public List<FeatureSetMap> FeatureSetMapList
        {
            get { return _featureSetMap; }
            set { _featureSetMap = value; }
        }
    }

    [Serializable]
    public class FeatureSetMap
    {
        public FeatureSetMap()
        { }

        [XmlAttribute("SetName")]
        public string SetName { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }
    }

    public enum SetRelationship
    {
        Refer,
        Contain
    }

    public enum AliasMapRelationship
    {
        HeadeAndEntryrMap,
        EntryMap
    }

    /// <summary>
    /// Plain data, not XML-serialized here; CompileSettingService.LoadFeatureMap sets all four
    /// members from the attributes of each FeatureMap element.
    /// </summary>
    public class FeatureMap
    {
        public FeatureMap(){}
        public string BaseSetName { get; set; }
        public string TargetSetName { get; set; }
        public string NavigationField { get; set; }
        public SetRelationship Relationship { get; set; }
    }
}
