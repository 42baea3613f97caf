using System.Xml.Serialization;
using BL.Compile.Data.Serialization;
using System;

namespace BL.Compile.Data
{
    [System.Serializable]
    public class CPLListBlock : CPLBlockParameter
    {
        /// <summary>
        /// Type value written in metadata header
        /// </summary>
        [XmlAttribute("ListHeaderType")]
        public int ListHeaderType { get; set; }
        /// <summary>
        /// Representing in the object description string
        /// </summary>
        [XmlAttribute("ListHeaderName")]
        public string ListHeaderName { get; set; }
        /// <summary>
        /// Type value written in metadata header
        /// </summary>
        [XmlAttribute("ListLetType")]
        public int ListLetType { get; set; }
        /// <summary>
        /// Representing in the object description string
        /// </summary>
        [XmlAttribute("ListLetName")]
        public string ListLetName { get; set; }
		/// <summary>
		/// The maximum item number a list can hold
		/// </summary>
        [XmlAttribute("ListCapacity")]
        public int ListCapacity { get; set; }
		/// <summary>
		/// The maximum size of the list header
		/// </summary>
        [XmlAttribute("HeaderCapacity")]
        public int HeaderCapacity { get; set; }
		/// <summary>
		/// The maximum size of a list entry
		/// </summary>
        [XmlAttribute("ListletCapacity")]
        public int ListletCapacity { get; set; }

        [XmlAttribute("headerDataAreaSize")]
        public int headerDataAreaSize { get; set; }

        [XmlAttribute("listEntrySize")]
        public int listEntrySize { get; set; }

        [XmlAttribute("allowEmptyList")]
        public bool allowEmptyList { get; set; }

        public override bool AllowBlockNotExist
        {
            get
            {
                return MinBlockNum == 0;
            }
        }
    }
}
