// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the DBNode tree in which the DB layer and the
// product metadata hand over set structures and stored records (sets, records, fields, references). XmlSerializer
// reads and writes it (and the data contract serializer, in a cruncher file); only the members that the parts use.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A node of a stored tree: a set (its Type is the relationship to its parent), or one of the subclasses.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Record))]
    [XmlInclude(typeof(RefRecord))]
    [XmlInclude(typeof(RefSet))]
    [XmlInclude(typeof(Field))]
    [XmlInclude(typeof(DBField))]
    [XmlInclude(typeof(DBRefField))]
    [KnownType(typeof(Record))]
    [KnownType(typeof(RefRecord))]
    [KnownType(typeof(RefSet))]
    [KnownType(typeof(Field))]
    [KnownType(typeof(DBField))]
    [KnownType(typeof(DBRefField))]
    public partial class DBNode
    {
        public DBNode()
        {
            ChildNodesList = new List<DBNode>();
            IsVisible = true;
        }

        public DBNode(string name) : this()
        {
            Name = name;
        }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>Relationship to the parent (RelationShipType name) for sets, data type for fields.</summary>
        [XmlAttribute]
        public string Type { get; set; }

        /// <summary>NatureType name.</summary>
        [XmlAttribute]
        public string Nature { get; set; }

        [XmlAttribute]
        public bool IsVisible { get; set; }

        [XmlAttribute]
        public bool Shareable { get; set; }

        /// <summary>ProductFamily bits.</summary>
        [XmlAttribute]
        public int ProductFamily { get; set; }

        [XmlAttribute]
        public string OriginalVersion { get; set; }

        [XmlArrayItem("Node")]
        public List<DBNode> ChildNodesList { get; set; }

        public void AddChild(DBNode child)
        {
            ChildNodesList.Add(child);
        }

        /// <summary>
        /// Writes the tree as XML to the file.
        /// </summary>
        public void Serialize(string filePath)
        {
            using (System.IO.FileStream stream = System.IO.File.Create(filePath))
            {
                new XmlSerializer(typeof(DBNode)).Serialize(stream, this);
            }
        }

        /// <summary>
        /// The tree that Serialize wrote to the file.
        /// </summary>
        public static DBNode DeserializeFrom(string filePath)
        {
            using (System.IO.FileStream stream = System.IO.File.OpenRead(filePath))
            {
                return (DBNode)new XmlSerializer(typeof(DBNode)).Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// Reference from a record to a set of child records.
    /// </summary>
    [Serializable]
    public class RefSet : DBNode
    {
        /// <summary>The referred records load with the records that refer to them.</summary>
        [XmlAttribute]
        public bool IsForceLoadSet { get; set; }
    }

    /// <summary>
    /// Marks the properties of Record that the BL shows as fields of every record.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CreateBLFieldAttribute : Attribute
    {
        public CreateBLFieldAttribute()
        {
            CreateBLField = true;
        }

        public CreateBLFieldAttribute(bool createBLField)
        {
            CreateBLField = createBLField;
        }

        public bool CreateBLField { get; set; }
    }

    /// <summary>
    /// The common properties of a stored record.
    /// </summary>
    public interface IRecordSummary
    {
        string SetName { get; set; }

        string Comments { get; set; }

        DateTime LastModifiedDate { get; set; }
    }

    /// <summary>
    /// A stored record; its children are its fields and RefSets.
    /// </summary>
    [Serializable]
    public class Record : DBNode, IRecordSummary
    {
        [XmlAttribute]
        public string UUID { get; set; }

        [XmlAttribute]
        public int Index { get; set; }

        [XmlAttribute]
        public bool IsTopSet { get; set; }

        public byte[] Timestamp { get; set; }

        /// <summary>What the DB keeps beside the record (minimum options): not in the node's XML.</summary>
        [XmlIgnore]
        public RSExtentions Extention { get; set; }

        [CreateBLField]
        public string SetName { get; set; }

        [CreateBLField]
        public string Comments { get; set; }

        [CreateBLField]
        public DateTime LastModifiedDate { get; set; }
    }

    /// <summary>
    /// A record reached through a reference.
    /// </summary>
    [Serializable]
    public class RefRecord : Record
    {
    }

    /// <summary>
    /// A stored field value.
    /// </summary>
    [Serializable]
    public class Field : DBNode
    {
        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public bool UseMVODefault { get; set; }

        /// <summary>A field the program computes, not the user: not editable.</summary>
        [XmlAttribute]
        public bool IsVirtual { get; set; }

        /// <summary>IsVirtual for CPS mode, where it differs.</summary>
        public bool? CPSIsVirtual { get; set; }
    }

    [Serializable]
    public class DBField : Field
    {
    }

    /// <summary>
    /// A field that refers to a record of another set.
    /// </summary>
    [Serializable]
    public class DBRefField : Field
    {
        [XmlAttribute]
        public string ReferSetName { get; set; }

        [XmlAttribute]
        public bool IsGlobalRefer { get; set; }
    }
}
