using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime;
using BL.Compile.Data.Serialization;
using BL.Compile.Core.Ish.Layouts;

namespace BL.Compile.Data
{
    /// <summary>
    /// Field information per field per block parameters in BLDB, to be associated with CommonDBConstants--BlockLayoutRelationshipType and BinaryLayout
    /// </summary>
    [System.Serializable]
    public class CPLIPAddressField : CPLField
    {
        /// <summary>
        /// To tell whether the IP is v4 or v6
        /// </summary>
        [XmlAttribute("AddressType")]
        public IPAddressType AddressType { get; set; }
    }
}
