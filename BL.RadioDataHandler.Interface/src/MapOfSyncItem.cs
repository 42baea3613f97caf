using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RadioDataHandler.Interface
{
    [Serializable]
    public class MapOfSyncItem
    {

        private string _BL2EMConverter = null;

        [XmlIgnore]
        public string BLRecSetName { get; set; }
        [XmlAttribute("ChildItemName")]
        public string ChildItemName_ForSerialize { get; set; }

        [XmlElement("ChildItemName")]
        public List<string> ChildItemNameList_ForSerialize{get;set;}
        /// <summary>
        /// Those items describes the scenario when multiple childitem elements need to be mapped into a EM field item.
        /// The items are joint by a common string value in the EM.
        /// 
        /// Notes: 
        /// 1)The ChildItemName for this item is used just as the alias, as it still is transparent to check children count.
        /// 2)Normally this item indicates extraction of a string value into multiple children items.
        /// 3)For Embedded recordset, the value is the alias for the record.
        /// </summary>
        /// 
        [XmlIgnore]
        public List<string> ChildItemNames
        {
            get 
            {
                if (!string.IsNullOrEmpty(this.ChildItemName_ForSerialize))
                {
                    return new List<string>() { this.ChildItemName_ForSerialize };
                }
                    
                return new List<string>(ChildItemNameList_ForSerialize.OrderBy(Param => Param));
            }
        }



        [XmlAttribute]
        public DataUsageEnum DataUsage { get; set; }
        [XmlAttribute]
        public SyncDataTypes EmType { get; set; }
        [XmlAttribute]
        public string PropertyInfoName { get; set; }
        [XmlAttribute]
        public bool EmPropertyIsList { get; set; }

        [XmlAttribute]
        public string BL2EMConverter 
        {
            get
            {
                if (string.IsNullOrEmpty(_BL2EMConverter))
                {
                    switch (this.ItemType)
                    {
                        case MapItemType.Field:
                            switch (this.DataUsage)
                            {
                                case DataUsageEnum.One_Way_PCS_to_Radio:
                                    return "CE_Default_OneWay";
                                default:
                                    return "CE_Default";
                            }
                        case MapItemType.EmbeddedRecSet:
                            return "CE_DefaultEmbeddedRecSet";
                        default:
                            throw new NotSupportedException(this.ItemType.ToString());
                    }
                }

                return _BL2EMConverter;
            }

            set
            {
                _BL2EMConverter = value;
            }
        }

        [XmlAttribute]
        public MapItemType ItemType { get; set; }

        [XmlAttribute]
        public string ChildMapItemsDefFile { get; set; }

        [XmlAttribute]
        public string Comments { get; set; }


        public MapOfSyncItem()
        {
            this.ItemType = MapItemType.Field;
            this.Comments = string.Empty;
        }


    }


    

    /// <summary>
    /// One RecSet is corresponding to a EM's whole list(in "Configuration") or one item in the list or fields item[list] under the certain EM Item.
    /// The ChildMapItems are correspondig to 1)EM's Item. or 2)EM's Item's element field. or 3) EM's Item's list's ItemOfList. or 4) EM's Item's list's ItemOfList's fields.
    /// 
    /// Notes: If this RecSet has other RecSet as its children, such as "VirtualPlatformSelect" contains "VirtualPlatformSelect_Row" -> "VirtualPlatformSelect_Row_Sat",
    /// the SyncHandler is called when each "row" is generated.
    /// </summary>
    [Serializable]
    public class MapOfOneTypeOfRecset
    {
        /// <summary>
        /// 
        /// Notes: "<=1"(in My_SyncMaps.xml) means totally have "0 or 1". So the RecSet accept 0 as empty conf. existing located in the codeplugs of the family having no this property(which will be skiped during making the tree) rather than XML definition.
        /// </summary>
        [XmlAttribute]
        public bool ForceInSyncData { get; set; }

        [XmlAttribute]
        public string BLRecSetName { get; set; }


        /// <summary>
        /// Notes:If mapping to a single EM property, this name should be regarded as EMPropName.
        /// </summary>
        [XmlAttribute]
        public string EMListName { get; set; }
        [XmlAttribute]
        public string EMUuidRef { get; set; }
        [XmlAttribute]
        public string ParentBLRecSetName { get; set; }


        
        /// <summary>
        /// Flag for declaring this recordset contains Radio specific fields. 
        /// 
        /// We mark this attribute in the XML mapping file.
        /// </summary>
        [XmlAttribute]
        public bool NeedSyncBackRadioSpecificFields { get; set; }

        [XmlAttribute]
        public string RecordSyncHandler { get; set; }

        private bool? _ContainsRadioSpecific = null;
        private bool? _ContainsConfigSpecific = null;

        public List<MapOfSyncItem> ItemsList
        {
            get;
            set;
        }

        public MapOfOneTypeOfRecset()
        {
            this.IsEntryForSyncData = true;
            this.RecordSyncHandler = "Default_RecordSyncHandler";

            this.ForceInSyncData = false;
        }

        public static MapOfOneTypeOfRecset DeserializeFromXmlStream(System.IO.Stream stream)
        {
            var retObj = BL.Core.Interface.SerializerUtility.DeserializeFromXmlStream(stream, typeof(MapOfOneTypeOfRecset)) as MapOfOneTypeOfRecset;

            foreach (var item in retObj.ItemsList)
            {
                item.BLRecSetName = retObj.BLRecSetName;
            }

            return retObj;
        }

        public bool ContainsRadioSpecific
        {
            get
            {
                if (_ContainsRadioSpecific == null)
                {
                    foreach (var item in ItemsList)
                    {
                        if (item.DataUsage == DataUsageEnum.Radio_Specific)
                        {
                            _ContainsRadioSpecific = true;
                        }
                    }
                    if (_ContainsRadioSpecific == null)
                    {
                        _ContainsRadioSpecific = false;
                    }
                }
                return (bool)_ContainsRadioSpecific;
            }
        }

        public bool ContainsConfigSpecific
        {
            get
            {
                if (_ContainsConfigSpecific == null)
                {
                    foreach (var item in ItemsList)
                    {
                        if (item.DataUsage == DataUsageEnum.One_Way_PCS_to_Radio)
                        {
                            _ContainsConfigSpecific = true;
                        }
                    }
                    if (_ContainsConfigSpecific == null)
                    {
                        _ContainsConfigSpecific = false;
                    }
                }
                return (bool)_ContainsConfigSpecific;
            }
        }

        [XmlAttribute]
        public string Comments { get; set; }

        [XmlAttribute]
        public bool IsEntryForSyncData { get; set; }


    }
}
