using BL.Compile.Data.Serialization;
using System;
using System.Xml.Serialization;
using BL.Compile.Core.Ish.Layouts;

namespace BL.Compile.Data
{
	/// <summary>
	/// Field information per field per block parameters in BLDB, to be associated with CommonDBConstants--BlockLayoutRelationshipType and BinaryLayout
	/// </summary>
	[System.Serializable]
	public class CPLReferenceField : CPLField
	{
		/// <summary>
		/// The structure type referenced by the field
		/// </summary>
		[XmlAttribute("LayoutType")]
		public StructureLayoutType ReferencingLayoutType { set; get; }

		/// <summary>
		/// The ISH type referenced table
		/// </summary>
		[XmlAttribute("IshType")]
		public int ReferencingIshType { set; get; }

		/// <summary>
		/// The name for the referenced ISH entity 
		/// If the referencingIshName is "Voice Encryption Configuration",
		///     then the referenced block type name in block_layout is also "Voice Encryption Configuration"
		/// </summary>
		[XmlAttribute("IshName")]
		public string ReferencingIshName { set; get; }

		/// <summary>
		/// If check the count <= 1 for this field (formerly attribute value "SINGLE_INSTANCE")
		/// </summary>
		[XmlAttribute("Refer_SingleInstance")]
		public bool Refer_SingleInstance { set; get; }

		/// <summary>
		/// The reference relationship between current block and the referenced one --
		/// For example, an AstroTAC_XX_TXChannel-to-Tx_Signaling_System relationship is a reference relationship (cross-over),
		/// while a relationship between AstroP25_XX_TX_Channel and Scrambler is a contain relationship.
		/// The field preserved the relationship.
		/// </summary>
		[XmlAttribute("Relationship")]
		public ReferenceRelationship Relationship { set; get; }
	}
}
