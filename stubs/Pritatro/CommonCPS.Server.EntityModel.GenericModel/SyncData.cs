// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel (GenericModel): the sync data that the BL
// makes from a configuration for the radios (per record: the entity type and the synced fields), and the name/value
// XML bag in which some fields travel; only the members that the parts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public partial class SyncData_FieldItem
    {
        public SyncData_FieldItem()
        {
        }

        public SyncData_FieldItem(string fieldID, object fieldValue)
        {
            FieldID = fieldID;
            FieldValue = fieldValue;
        }

        /// <summary>True for a field of the radio alone, which does not come from the configuration.</summary>
        public bool NotAboutConfiguration { get; set; }
    }

    /// <summary>
    /// The sync data of one record: its synced fields, grouped by the entity type they go to.
    /// </summary>
    [Serializable]
    public class SyncData_Record
    {
        private readonly Dictionary<SyncDataTypes, List<SyncData_FieldItem>> fieldsByType = new Dictionary<SyncDataTypes, List<SyncData_FieldItem>>();
        private readonly List<Guid> referChildUuids = new List<Guid>();

        public SyncData_Record()
        {
            FieldsAndValue = new List<SyncData_FieldItem>();
        }

        public string BLRecordUuid { get; set; }

        public string BLRecSetName { get; set; }

        public bool IsEntryForSyncData { get; set; }

        /// <summary>The entity type of the record's first synced field.</summary>
        public SyncDataTypes TargetEntityType { get; set; }

        public List<SyncData_FieldItem> FieldsAndValue { get; set; }

        public void AddFieldItem(SyncDataTypes type, SyncData_FieldItem fieldItem)
        {
            List<SyncData_FieldItem> items;
            if (!fieldsByType.TryGetValue(type, out items))
            {
                items = new List<SyncData_FieldItem>();
                fieldsByType.Add(type, items);
            }
            items.Add(fieldItem);
        }

        /// <summary>
        /// Adds a record whose sync data this record's takes in.
        /// </summary>
        public void AddSyncDataReferChildUuid(Guid uuid)
        {
            if (!referChildUuids.Contains(uuid))
                referChildUuids.Add(uuid);
        }

        public IEnumerable<Guid> Get_SyncDataReferChildUuids()
        {
            return referChildUuids;
        }

        public Dictionary<SyncDataTypes, List<SyncData_FieldItem>> Get_SyncFieldsAndValue()
        {
            return fieldsByType.ToDictionary(pair => pair.Key, pair => new List<SyncData_FieldItem>(pair.Value));
        }
    }

    /// <summary>
    /// The sync data of a configuration: all its synced records, or the records a change touched.
    /// </summary>
    [Serializable]
    public class SyncData
    {
        public SyncData()
        {
            RecordsOfOneWholeConfiguration = new List<SyncData_Record>();
            ModifiedRecords = new List<SyncData_Record>();
        }

        public string ConfigUuid { get; set; }

        public List<SyncData_Record> RecordsOfOneWholeConfiguration { get; set; }

        public List<SyncData_Record> ModifiedRecords { get; set; }
    }
}

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    /// <summary>
    /// A name and a value of a MultipleFieldsXML.
    /// </summary>
    [Serializable]
    public class NameAndValue
    {
        public NameAndValue()
        {
        }

        public NameAndValue(string name, object value)
            : this(name, value, false)
        {
        }

        public NameAndValue(string name, object value, bool isList)
        {
            Name = name;
            Value = value;
            IsList = isList;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public bool IsList { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// Several fields as one XML string: a list of names and values.
    /// </summary>
    [Serializable]
    public class MultipleFieldsXML
    {
        public MultipleFieldsXML()
        {
            NameAndValueList = new List<NameAndValue>();
        }

        public List<NameAndValue> NameAndValueList { get; set; }

        /// <summary>The value of that name; null when there is none.</summary>
        public object GetValue(string name)
        {
            NameAndValue item = NameAndValueList.FirstOrDefault(nv => nv.Name == name);
            return item == null ? null : item.Value;
        }

        /// <summary>Sets the value of that name; false when there is none.</summary>
        public bool TrySetValue(string name, object value)
        {
            NameAndValue item = NameAndValueList.FirstOrDefault(nv => nv.Name == name);
            if (item == null)
                return false;
            item.Value = value;
            return true;
        }

        public Dictionary<string, object> ConvertToDictionary()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (NameAndValue item in NameAndValueList)
                result[item.Name] = item.Value;
            return result;
        }

        public string SerializeToXML(bool omitXmlDeclaration)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = omitXmlDeclaration }))
            {
                new XmlSerializer(typeof(MultipleFieldsXML)).Serialize(writer, this, ns);
            }
            return text.ToString();
        }

        public static MultipleFieldsXML DeserializeFromXML(string xml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
            {
                return (MultipleFieldsXML)new XmlSerializer(typeof(MultipleFieldsXML)).Deserialize(reader);
            }
        }
    }
}
