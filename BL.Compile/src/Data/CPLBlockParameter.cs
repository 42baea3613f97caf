using System.Xml.Serialization;
using BL.Compile.Data.Serialization;

namespace BL.Compile.Data
{
    [System.Serializable]
    [XmlInclude(typeof(CPLCompositeBlock))]
    [XmlInclude(typeof(CPLListBlock))]
    public abstract class CPLBlockParameter
    {
        /// <summary>
        /// The version of this block
        /// </summary>
        [XmlAttribute("Version")]
        public string Version { set; get; }

        /// <summary>
        /// The type of block or listlet in BLDB
        /// </summary>
        [XmlAttribute("Type")]
        public int IshType { set; get; }

        /// <summary>
        /// FieldBlockSize in definition and BlockSize in BDB
        /// </summary>
        [XmlAttribute("Size")]
        public int BlockSize { set; get; }

        /// <summary>
        /// The block start address in 1024 BL-language bytes; set for each block type
        /// </summary>
        [XmlAttribute("StartID")]
        public int StartID { set; get; }

        /// <summary>
        /// The minimum block number allowed for a block type defined in BLDB
        /// </summary>
        [XmlAttribute("MinBlockNum")]
        public int MinBlockNum { set; get; }

        /// <summary>
        /// The maximum block number allowed for a block type defined in BLDB
        /// </summary>
        [XmlAttribute("MaxBlockNum")]
        public int MaxBlockNum { set; get; }

		/// <summary>
		/// The header models that an item type exists in
		/// </summary>
		[XmlAttribute("ExistInModels")]
		public string ExistInModels { set; get; }

        public abstract bool AllowBlockNotExist {get;}
    }
}
