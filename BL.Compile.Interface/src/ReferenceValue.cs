using BL.Core.Interface;

namespace BL.Compile.Interface
{
	/// <summary>
	/// Defines the values of the reference type and the record that is referred to.
	/// </summary>
	public class ReferenceValue
	{
		/// <summary>
		/// Gets or sets the reference type.
		/// </summary>
		public ReferenceType ReferenceType { get; set; }

		/// <summary>
		/// Gets or sets the resolution status of the reference.
		/// </summary>
		public ResolvedStatus ResolveStatus { get; set; }

		/// <summary>
		/// Gets or sets whether the value of the reference should be pre-pended to the name.
		/// </summary>
		public bool IsPrependValue { get; set; }

		/// <summary>
		/// Gets or sets the reference index.
		/// </summary>
		public int ReferenceIndex { get; set; }

		/// <summary>
		/// Gets or sets a reference to the Ish Item Name.
		/// </summary>
		public IshItemName IshItemName { get; set; }

		/// <summary>
		/// Gets or sets a reference to the record that is referred to.
		/// </summary>
		public IRecord ReferRecord { get; set; }

        /// <summary>
        /// Indicate the field is not exist in codeplug. created in BLRefTableField
        /// </summary>
        public bool FieldNotExistInCP { get; set; }
	}
}
