using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime;
using BL.Compile.Data.Serialization;

namespace BL.Compile.Data
{
    /// <summary>
    /// Field information per field per block parameters in BLDB, to be associated with CommonDBConstants--BlockLayoutRelationshipType and BinaryLayout
    /// </summary>
    [System.Serializable]
    public class CPLIntField : CPLField
    {
        #region Member variables

        /// <summary>
        /// The bit offset to its corresponding value type boundary (if less than 8 bits, the byte boundary).
        /// This applies only when a field's size is less than 1 byte.
        /// </summary>
        [XmlAttribute("BitOffset")]
        public int BitOffset
        {
            get;
            set;
        }

        /// <summary>
        /// The bit size of a field; this parameter only applies when the field size is less than 1 byte.
        /// If this parameter is 0, then the field size in byte should not be 0.
        /// </summary>
        [XmlAttribute("BitSize")]
        public int BitSize
        {
            get;
            set;
        }

        #endregion Member variables
    }
}
