/*
 * Gives the XmlSerializer shapes for the upgrade metadata. A release list holds Version elements,
 * each with a value attribute. An upgrade list, read as element type DBUpgradeSets, holds
 * DBUpgradeSet elements; each has a version attribute and child Set elements with a value
 * attribute, for example <DBUpgradeSet version="..."><Set value="..."/></DBUpgradeSet>.
 */
using BL.Core.Interface;
using BL.DBNodeOperation;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BL.DBUpgrade.MetaData
{
    [Serializable]
    public class DataModelReleaseVersions
    {
        [XmlElement("Version")]
        public List<DataModelVersion> Version { get; set; }
    }
    [Serializable]
    public class DataModelVersion
    {
        [XmlAttribute("value")]
        public string Value { get; set; }
    }
    [Serializable]
    [XmlType("DBUpgradeSets")]
    public class DBUpgradeSetsMetaData
    {
        /// <summary>
        /// The element name differs from the property name, so the XmlElement name must be kept for
        /// existing files to load.
        /// </summary>
        [XmlElement("DBUpgradeSet")]
        public List<UpgradeSetsMetaData> UpgradeSets { get; set; }
    }
    [Serializable()]
    public class UpgradeSetsMetaData
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlElement("Set")]
        public List<UpgradeSetMetaData> Set { get; set; }
    }

    [Serializable()]
    public class UpgradeSetMetaData
    {
        [XmlAttribute("value")]
        public string Value { get; set; }
    }
}
