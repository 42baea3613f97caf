namespace BL.Constructor.ModelTiering
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml.Serialization;
    using System.Globalization;
    using System.IO;
    using BL.Constructor.ModelTiering.Engine;
    using System.Linq;
    using BL.Utility;

    public class AliasMap
    {
        [XmlElement("Alias")]
        public List<Alias> Alias { get; set; }

        public override int GetHashCode()
        {
            int val = 0;
            if (Alias != null && Alias.Count > 0)
            {
                Engine.ExpParser.ExpCache.CaculateHashCode(Alias[0].name, out val);
                val ^= Alias.Count;
            }

            return val;
        }

        public override bool Equals(object obj)
        {
            AliasMap am = obj as AliasMap;
            if (am == null)
            {
                return false;
            }

            if (Alias != null && am.Alias != null)
            {
                if (Alias.Count != am.Alias.Count)
                {
                    return false;
                }

                for (int i = 0; i < Alias.Count; i++)
                {
                    if (!Alias[i].name.Equals(am.Alias[i].name))
                    {
                        return false;
                    }
                }

                return true;
            }
            else if (Alias == null && am.Alias == null)
            {
                return true;
            }

            return false;
        }
    }

    public class Alias
    {
        [XmlAttribute("description")]
        public string description { get; set; }

        [XmlAttribute("name")]
        public string name { get; set; }

        [XmlAttribute("map")]
        public string map { get; set; }

        [XmlElement("map")]
        public List<MapItem> maps { get; set; }
    }

    public class MapItem
    {
        public string FullCondition
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (!string.IsNullOrEmpty(vercondition))
                {
                    sb.Append(vercondition);
                    sb.Append(" $$ ");
                }

                if (!string.IsNullOrEmpty(familycondition))
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "({0})", familycondition);
                    sb.Append("$$");
                }

                if (!string.IsNullOrEmpty(value))
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendFormat(CultureInfo.InvariantCulture, "({0})", value);
                        sb.Append(" $$ ");
                    }
                    else
                    {
                        return value;
                    }
                }

                return sb.ToString().Trim().TrimEnd('$').Trim();
            }
        }

        [XmlAttribute("vercondition")]
        public string vercondition { get; set; }

        [XmlAttribute("value")]
        public string value { get; set; }

        [XmlAttribute("familycondition")]
        public string familycondition { get; set; }
    }

    /// <summary>
    /// Specify all of those information from the MTF xml: XmlNode Fields.
    /// </summary>
    [XmlRoot(Namespace = "http://www.vendor.example/mtf/Fields")]
    public class Fields
    {
        /// <summary>
        /// The field nodes list
        /// </summary>
        [XmlElement("Field")]
        public List<Field> Field { get; set; }
    }

    /// <summary>
    /// Specify the information of a individual field
    /// </summary>
    [Serializable]
    public class Field
    {
        [NonSerialized]
        private string _name;

        [NonSerialized]
        internal int NameHashCode;

        /// <summary>
        /// Gets or sets the field name.
        /// </summary>
        [XmlAttribute("name")]
        public string name
        {

            get { return this._name; }

            set
            {
                this._name = value;
                NameHashCode = value.GetHashCode();
            }
        }

        /// <summary>
        /// Gets or sets the field UI name.
        /// </summary>
        [XmlAttribute("ui_name")]
        public string ui_name { get; set; }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        [XmlElement("Visibility")]
        public Visibility Visibility { get; set; }

        /// <summary>
        /// Gets or sets the default values.
        /// </summary>
        [XmlElement("DefaultValues")]
        public DefaultValues DefaultValues { get; set; }

        /// <summary>
        /// Gets or sets the ResetToDefaultValues values
        /// </summary>
        [XmlElement("ResetToDefaultValues")]
        public ResetToDefaultValues ResetToDefaultValues { get; set; }

        /// <summary>
        /// Gets or sets the value lists.
        /// </summary>
        [XmlElement("ValueLists")]
        public ValueLists ValueLists { get; set; }

        /// <summary>
        /// Gets or sets the default value per records.
        /// </summary>
        [XmlElement("DefaultValuePerRecords")]
        public DefaultValuePerRecords DefaultValuePerRecords { get; set; }

        /// <summary>
        /// Gets or sets the min values.
        /// </summary>
        [XmlElement("MinValues")]
        public MinValues MinValues { get; set; }

        /// <summary>
        /// Gets or sets the max values.
        /// </summary>
        [XmlElement("MaxValues")]
        public MaxValues MaxValues { get; set; }

        /// <summary>
        /// Gets or sets the range section lists.
        /// </summary>
        [XmlElement("RangeSectionLists")]
        public RangeSectionLists RangeSectionLists { get; set; }

        /// <summary>
        /// Gets or sets the step values.
        /// </summary>
        [XmlElement("StepValues")]
        public StepValues StepValues { get; set; }

        /// <summary>
        /// Gets or sets the max length values.
        /// </summary>
        [XmlElement("MaxLengthValues")]
        public MaxLengthValues MaxLengthValues { get; set; }

        /// <summary>
        /// Deeps the clone.
        /// </summary>
        /// <param name="obj">The object.</param>
        public static Field DeepClone(Field obj)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(Field));
                serializer.WriteObject(memStream, obj);
                memStream.Position = 0;
                Field clone = (Field)serializer.ReadObject(memStream);
                if (clone != null)
                {
                    clone._name = obj._name;
                    clone.NameHashCode = obj.NameHashCode;
                }

                return clone;
            }
        }

        public bool EqualsName(string otherName, int otherHashCode)
        {
            return NameHashCode == otherHashCode && string.Equals(_name, otherName);
        }
    }

    /// <summary>
    /// Specify information of the field default value.
    /// </summary>
    [Serializable]
    public class DefaultValuePerRecords
    {
        /// <summary>
        /// Gets or sets the default value per record.
        /// </summary>
        [XmlElement("DefaultValuePerRecord")]
        public DefaultValuePerRecord DefaultValuePerRecord { get; set; }

        /// <summary>
        /// Gets or sets the is default value MVO dynamic.
        /// </summary>
        [XmlAttribute("IsDefaultValueMVODynamic")]
        public MVODynamicType IsDefaultValueMVODynamic { get; set; }
    }

    [Serializable]
    public class Record
    {
        [XmlAttribute("number")]
        public int number { get; set; }

        [XmlElement("EmbeddedRecord")]
        public List<EmbeddedRecord> EmbeddedRecord { get; set; }

        [XmlElement("DefaultValueRecord")]
        public List<MTFSetting> DefaultValueRecord { get; set; }
    }

    [Serializable]
    public class DefaultValuePerRecord
    {
        [XmlElement("Record")]
        public List<Record> Record { get; set; }
    }

    [Serializable]
    public class EmbeddedRecord
    {
        [XmlAttribute("number")]
        public int number { get; set; }

        [XmlElement("DefaultValueEmbeddedRecord")]
        public List<MTFSetting> DefaultValueEmbeddedRecord { get; set; }
    }
    
    /// <summary>
    /// Specify the information of the field's default value
    /// </summary>
    [Serializable]
    public class DefaultValues
    {
        /// <summary>
        /// Gets or sets the is default value MVO dynamic.
        /// </summary>
        [XmlAttribute("IsDefaultValueMVODynamic")]
        public MVODynamicType IsDefaultValueMVODynamic { get; set; }
        
        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        [XmlElement("DefaultValue")]
        public List<MTFSetting> DefaultValue { get; set; }
    }

    /// <summary>
    /// Specify the information of the field's max length values
    /// </summary>
    [Serializable]
    public class MaxLengthValues
    {
        /// <summary>
        /// Gets or sets the max length value.
        /// </summary>
        [XmlElement("MaxLengthValue")]
        public List<MTFSetting> MaxLengthValue { get; set; }
    }

    /// <summary>
    /// Specify the information of the field's max values
    /// </summary>
    [Serializable]
    public class MaxValues
    {
        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        [XmlElement("MaxValue")]
        public List<MTFSetting> MaxValue { get; set; }
    }

    /// <summary>
    /// Specify the information of the field's step values
    /// </summary>
    [Serializable]
    public class StepValues
    {
        /// <summary>
        /// Gets or sets the step value.
        /// </summary>
        [XmlElement("StepValue")]
        public List<MTFSetting> StepValue { get; set; }
    }

    /// <summary>
    /// Specify the information about the field's min values
    /// </summary>
    [Serializable]
    public class MinValues
    {
        /// <summary>
        /// Gets or sets the min valu.
        /// </summary>
        [XmlElement("MinValue")]
        public List<MTFSetting> MinValue { get; set; }
    }

    /// <summary>
    /// Specify the information of the visibility
    /// </summary>
    [Serializable]
    public class Visibility
    {
        /// <summary>
        /// Gets or sets the is visible.
        /// </summary>
        [XmlElement("IsVisible")]
        public List<MTFSetting> IsVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Visibility"/> is default.
        /// </summary>
        /// <value>
        ///   <c>true</c> if default; otherwise, <c>false</c>.
        /// </value>
        [XmlAttribute("default")]
        public bool Default { get; set; }
    }

    /// <summary>
    /// Specify the information about the list values
    /// </summary>
    [Serializable]
    public class ValueLists
    {
        /// <summary>
        /// Gets or sets the value list.
        /// </summary>
        [XmlElement("ValueList")]
        public List<ValueList> ValueList { get; set; }
    }

    /// <summary>
    /// Specify the information about the list values
    /// </summary>
    [Serializable]
    public class ValueList
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [XmlAttribute("value")]
        public string value { get; set; }

        /// <summary>
        /// Gets or sets the value list is visible.
        /// </summary>
        [XmlElement("ValueListIsVisible")]
        public List<MTFSetting> ValueListIsVisible { get; set; }

        /// <summary>
        /// Gets or sets the value list compelled value.
        /// </summary>
        [XmlElement("ValueListCPValue")]
        public List<MTFSetting> ValueListCPValue { get; set; }
    }

    /// <summary>
    /// Specify the information about the ResetToDefaultValues values
    /// </summary>
    [Serializable]
    public class ResetToDefaultValues
    {
        /// <summary>
        /// Gets or sets the ResetToDefaultValue records
        /// </summary>
        [XmlElement("ResetToDefaultValue")]
        public List<RecsetResetToDefaultRecord> ResetToDefaultValue { get; set; }
    }

    /// <summary>
    /// Specify the information about the ResetToDefaultValues values
    /// </summary>
    [Serializable]
    public class RecsetResetToDefaultRecord
    {
        /// <summary>
        /// Gets or sets the operation.
        /// </summary>
        [XmlAttribute("operation")]
        public string operation { get; set; }

        /// <summary>
        /// Gets or sets the option
        /// </summary>
        [XmlAttribute("option")]
        public string option { get; set; }
    }

    /// <summary>
    /// Specify the xml node MTFSetting
    /// </summary>
    [Serializable]
    public class MTFSetting
    {
        /// <summary>
        /// Gets or sets the vercondition.
        /// </summary>
        [XmlAttribute("vercondition")]
        public string vercondition { get; set; }

        /// <summary>
        /// Gets or sets the option id.
        /// </summary>
        [XmlAttribute("option")]
        public string option { get; set; }

        /// <summary>
        /// Gets or sets the familycondition.
        /// </summary>
        [XmlAttribute("familycondition")]
        public string familycondition { get; set; }

        public string FullCondition
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (!string.IsNullOrEmpty(vercondition))
                {
                    sb.Append(vercondition);
                    sb.Append(" $$ ");
                }

                if (!string.IsNullOrEmpty(familycondition))
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "({0})", familycondition);
                    sb.Append("$$");
                }

                if (!string.IsNullOrEmpty(option))
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendFormat(CultureInfo.InvariantCulture, "({0})", option);
                        sb.Append(" $$ ");
                    }
                    else
                    {
                        return option;
                    }
                }

                return sb.ToString().Trim().TrimEnd('$').Trim();
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [XmlAttribute("value")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the type of the express.
        /// </summary>
        /// <value>
        /// The type of the express.
        /// </value>
        public ConditionType ExpressType { get; set; }

        public bool IsFPSOptionControl { get; set; }
    }

    [Serializable]
    public class RangeSectionLists
    {
        [XmlElement("RangeSection")]
        public List<RangeSection> RangeSection { get; set; }
    }

    [Serializable]
    public class RangeSection : MTFSetting
    {
        [XmlElement("SubRange")]
        public List<SubRange> SubRange { get; set; }
    }

    [Serializable]
    public class SubRange
    {
        [XmlElement("Min")]
        public Min Min { get; set; }

        [XmlElement("Max")]
        public Max Max { get; set; }

        [XmlAttribute("remove")]
        public bool Remove { get; set; }
    }

    [Serializable]
    public class Min
    {
        [XmlText]
        public double Value { get; set; }
    }

    [Serializable]
    public class Max
    {
        [XmlText]
        public double Value { get; set; }
    }

    /// <summary>
    /// Specify all of those information from the MTF xml: XmlNode RecordSets.
    /// </summary>
    [XmlRoot(Namespace = "http://www.vendor.example/mtf/RecordSets")]
    public class Recordsets
    {
        /// <summary>
        /// Gets or sets the recordset nodes list
        /// </summary>
        [XmlElement("Recordset")]
        public List<Recordset> Recordset { get; set; }
    }

    /// <summary>
    /// Specify a individual recordset
    /// </summary>
    public class Recordset
    {
        /// <summary>
        /// Gets or sets the recordset name.
        /// </summary>
        [XmlAttribute("name")]
        public string name { get; set; }

        /// <summary>
        /// Gets or sets the UI name.
        /// </summary>
        [XmlAttribute("ui_name")]
        public string ui_name { get; set; }

        /// <summary>
        /// Gets or sets the recordset visibility.
        /// </summary>
        [XmlElement("RecordsetVisibility")]
        public RecordsetVisibility RecordsetVisibility { get; set; }

        /// <summary>
        /// Gets or sets the max records.
        /// </summary>
        [XmlElement("MaxRecords")]
        public MaxRecords MaxRecords { get; set; }

        /// <summary>
        /// Gets or sets the min records.
        /// </summary>
        [XmlElement("MinRecords")]
        public MinRecords MinRecords { get; set; }

        /// <summary>
        /// Gets or sets the default records.
        /// </summary>
        [XmlElement("DefaultRecords")]
        public DefaultRecords DefaultRecords { get; set; }

        /// <summary>
        /// Gets or sets the maxpool records.
        /// </summary>
        [XmlElement("MaxpoolRecords")]
        public MaxpoolRecords MaxpoolRecords { get; set; }

        /// <summary>
        /// Gets or sets the new records.
        /// </summary>
        [XmlElement("NewRecords")]
        public NewRecords NewRecords { get; set; }

        /// <summary>
        /// Gets or sets the new record per records.
        /// </summary>
        [XmlElement("NewRecordPerRecords")]
        public NewRecordPerRecords NewRecordPerRecords { get; set; }

        /// <summary>
        /// Gets or sets the RecsetResetToDefaultRecords.
        /// </summary>
        [XmlElement("RecsetResetToDefaultRecords")]
        public RecsetResetToDefaultRecords RecsetResetToDefaultRecords { get; set; }
    }

    public class DefaultRecords
    {
        [XmlElement("DefaultRecord")]
        public List<MTFSetting> DefaultRecord { get; set; }
    }

    public class MaxpoolRecords
    {
        [XmlElement("MaxpoolRecord")]
        public List<MTFSetting> MaxpoolRecord { get; set; }
    }

    public class MaxRecords
    {
        [XmlElement("MaxRecord")]
        public List<MTFSetting> MaxRecord { get; set; }
    }

    public class MinRecords
    {
        [XmlElement("MinRecord")]
        public List<MTFSetting> MinRecord { get; set; }
    }

    public class NewRecordPerRecord
    {
        /// <summary>
        /// Gets or sets the entry.
        /// </summary>
        [XmlAttribute("number")]
        public int number { get; set; }

        /// <summary>
        /// Gets or sets the new record per record_ new record.
        /// </summary>
        [XmlElement("NewRecord")]
        public List<MTFSetting> NewRecordPerRecordNewRecord { get; set; }
    }

    public class NewRecordPerRecords
    {
        [XmlElement("NewRecordPerRecord")]
        public List<NewRecordPerRecord> NewRecordPerRecord { get; set; }
    }

    public class NewRecords
    {
        /// <summary>
        /// Gets or sets the new record_ new record.
        /// </summary>
        [XmlElement("NewRecord")]
        public List<MTFSetting> NewRecordsNewRecord { get; set; }
    }

    public class RecordsetVisibility
    {
        [XmlElement("RecordsetIsVisible")]
        public List<MTFSetting> RecordsetIsVisible { get; set; }

        [XmlAttribute("default")]
        public bool Default { get; set; }
    }

    /// <summary>
    /// Specify the information about the RecsetResetToDefaultRecords values
    /// </summary>
    public class RecsetResetToDefaultRecords
    {
        /// <summary>
        /// Gets or sets the RecsetResetToDefaultRecord records
        /// </summary>
        [XmlElement("RecsetResetToDefaultRecord")]
        public List<RecsetResetToDefaultRecord> RecsetResetToDefaultRecord { get; set; }
    }
}
