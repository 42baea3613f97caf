/*
 * Defines the XML shape of the virtual CP field map, a list of Sets. Each Set holds CPFields, and
 * each CPField may carry per-record default values with embedded records. Lists are written as
 * repeated elements with no wrapper, and scalar members are written as attributes.
 * CompileSettingService obtains a VirtualCPFieldMap from the repository's VirtualCPFieldMap.xml
 * resource and returns it as it was loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BL.Compile.Definitions;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Metadata
{
    public enum VirtualCPFieldType
    {
        /// <summary>
        /// Numbering starts at 1, so Int and its alias Integer are both 2, String is 3 and Refer is
        /// 4; the value zero names no member.
        /// </summary>
        Bool = 1,
        Int,
        Integer = Int,
        String,
        Refer
    }

    [Serializable]
    [XmlInclude(typeof(Set))]
    public class VirtualCPFieldMap
    {
        #region variables
        private List<Set> _sets = new List<Set>();
        #endregion

        #region properties
        [XmlElement("Set")]
        public List<Set> SETs
        {
            get { return _sets; }
            set { _sets = value; }
        }
        #endregion
    }

    [Serializable]
    [XmlInclude(typeof(CPField))]
    public class Set
    {
        #region variables
        private List<CPField> _cpFields = new List<CPField>();
        #endregion

        #region constructor
        public Set()
        { }
        #endregion

        #region properties
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("ParentSetName")]
        public string ParentSetName { get; set; }

        /// <summary>
        /// When the attribute is absent, IsVirtual stays false.
        /// </summary>
        [XmlAttribute("IsVirtual")]
        public bool IsVirtual { get; set; }

        /// <summary>
        /// DefaultRecordNum is 0 when the attribute is absent, because an unset int property keeps
        /// its default.
        /// </summary>
        [XmlAttribute("DefaultRecordNum")]
        public int DefaultRecordNum { get; set; }

        [XmlElement("CPField")]
        public List<CPField> CPFields
        {
            get { return _cpFields; }
            set { _cpFields = value; }
        }
        #endregion
    }

    [Serializable]
    public class CPField
    {
        #region properties
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("FieldType")]
        public VirtualCPFieldType FieldType { get; set; }

        [XmlAttribute("DefaultValue")]
        public string DefaultValue { get; set; }

        [XmlAttribute("ProductFamily")]
        public string strProductFamily { get; set; }

        /// <summary>
        /// Computed on each read from strProductFamily and has no setter, so XmlSerializer skips it
        /// and only the string attribute is stored. A value that CompileHelper cannot parse
        /// surfaces here, on read, rather than during deserialization.
        /// </summary>
        public ProductFamily ProductFamily
        {
            get
            {
                if (string.IsNullOrEmpty(strProductFamily))
                    return (ProductFamily)int.MaxValue;    //no concept
                else
                    return CompileHelper.ParseProductFamily(strProductFamily);
            }
        }

        [XmlAttribute("PrependList")]
        public string PrependList { get; set; }

        [XmlAttribute("MasterField")]
        public string MasterField { get; set; }

        [XmlAttribute("ReferSetName")]
        public string ReferSetName { get; set; }

        /// <summary>
        /// Stays null when the DefaultValuePerRecord element is absent.
        /// </summary>
        [XmlElement("DefaultValuePerRecord")]
        public DefaultValuePerRecord DefaultValuePerRecords { get; set; }
        #endregion
    }

    [Serializable]
    [XmlInclude(typeof(Record))]
    public class DefaultValuePerRecord
    {
        #region variables
        private List<Record> _records = new List<Record>();
        #endregion

        #region properties
        [XmlElement("Record")]
        public List<Record> Records
        {
            get { return _records; }
            set { _records = value; }
        }
        #endregion
    }

    [Serializable]
    [XmlInclude(typeof(DefaultValueEmbeddedRecord))]
    public class Record
    {
        #region variables
        private List<DefaultValueEmbeddedRecord> _defaultValueEmbeddedRecords = new List<DefaultValueEmbeddedRecord>();
        #endregion

        #region properties
        /// <summary>
        /// Number is read as an int, so a non-numeric attribute makes deserialization fail.
        /// </summary>
        [XmlAttribute("Number")]
        public int Number { get; set; }

        [XmlElement("DefaultValueEmbeddedRecord")]
        public List<DefaultValueEmbeddedRecord> DefaultValueEmbeddedRecords
        {
            get { return _defaultValueEmbeddedRecords; }
            set { _defaultValueEmbeddedRecords = value; }
        }
        #endregion
    }

    [Serializable]
    public class DefaultValueEmbeddedRecord
    {
        #region properties
        [XmlAttribute("Number")]
        public int Number { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }
        #endregion
    }
}
