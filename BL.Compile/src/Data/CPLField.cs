using System;
using System.Xml.Serialization;
using BL.Compile.Core.Ish.BLDB;
using BL.Compile.Core.Ish.Layouts;
using System.Runtime;
using BL.Compile.Data.Serialization;
using BL.Compile.Definitions;

namespace BL.Compile.Data
{
    /// <summary>
    /// Common information for all fields in BLDB, to be associated with BLDB field_size and value_type.
    /// </summary>
    [System.Serializable]
    [XmlInclude(typeof(CPLBoolField))]
    [XmlInclude(typeof(CPLByteArrayField))]
    [XmlInclude(typeof(CPLIndexReferenceField))]
    [XmlInclude(typeof(CPLIntField))]
    [XmlInclude(typeof(CPLIPAddressField))]
    [XmlInclude(typeof(CPLStringField))]
    [XmlInclude(typeof(CPLItemReferenceField))]
    [XmlInclude(typeof(CPLDynamicItemReferenceField))]  
    public class CPLField
    {
        /// <summary>
        /// Field name
        /// </summary>
        [XmlAttribute("Name")]
        public string Name {
			get;
			set;
		}
        /// <summary>
        /// The type version of list header where the field resides.
        /// </summary>
        [XmlAttribute("Version")]
        public string Version { set; get; }
        /// <summary>
        /// field type, Byte or Int16, etc.
        /// </summary>
        [XmlAttribute("Type")]
        public TypeCode Type {
			get;
			set;
		}
		/// <summary>
		/// The byte offset to the block beginning
		/// </summary>
        [XmlAttribute("ByteOffset")]
		public int ByteOffset {
			get;
			set;
		}
        /// <summary>
        /// The field size in bytes; if this parameter is not 0, the bit size can be derived.
        /// This parameter represents the size of data in Layout. not in GeneralFieldType i.e., For OEM block RE will store only hex value
        /// eg: (HexSeedTek) Anal format "1234EABD". store only binary number with out any data prepended. 
        /// Size is 4 as per Layout.
        ///     but for GeneralFiledType i.e., For CPS block RE will store this value plus '0' prepended string i.e., "01234EABD"
        ///     so the length will increase. Size is 5 in this case.
        /// </summary>
        [XmlAttribute("Size")]
        public int Size {
			get;
			set;
		}
		
        /// <summary>
        /// The data justification, either left, right, or zero
        /// </summary>
        [XmlAttribute("Justification")]
        public FieldJustification Justification {
			 get;
			 set;
		}
    }
}
