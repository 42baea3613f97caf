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
    public class CPLStringField : CPLField
    {
        #region Member variables

        [XmlAttribute("Encoding")]
        public StringEncoding Encoding { get; set; }

        /// <summary>
        /// The length of string in number of characters. 
        /// </summary>
        [XmlAttribute("StringLength")]
        public int StringLength { set; get; }

        /// <summary>
        /// The termination character of a string.
        /// This applies for a nul-Terminated or code-terminated string that is of variable size.
        /// </summary>
        [XmlAttribute("Terminator")]
        public char Terminator { set; get; }

        #endregion //Member variables
    }
 }
