using System;

using BL.Compile.Core.Ish.Layouts;

using BL.Compile.Interface;

namespace BL.Compile.Core.Ish
{
	/// <summary>
	/// Base class for IshItem in IshObject
	/// </summary>
	public abstract class IshItem : IIshItemName
	{
		#region Private Fields

		private IshType ishType;
		private IshItemName name;
		private StructureLayout layout;

		#endregion


		#region Public Abstract Properties

		public abstract int Length { get; }

		#endregion


		#region Private Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="IshItem"/> class.
		/// </summary>
		/// <param name="ishType">Type of the item.</param>
		/// <param name="id">A unique identifier/index in the ish object.</param>
		private IshItem(IshType ishType, int id)
		{
			if (ishType == null)
				throw new ArgumentNullException("ishType");

			this.name = new IshItemName(ishType.Value, id);
			this.ishType = ishType;
			this.layout = null;
		}


		#endregion

		#region Protected Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="IshItem"/> class.
		/// </summary>
		/// <param name="ishType">Type of the item.</param>
		/// <param name="id">A unique identifier/index in the ish object.</param>
		/// <param name="layout">The structure layout of the ish item.</param>
		protected IshItem(IshType ishType, int id, StructureLayout layout)
		{
			if (ishType == null)
				throw new ArgumentNullException("ishType");

			this.name = new IshItemName(ishType.Value, id);
			this.ishType = ishType;
			this.layout = layout;
		}

		#endregion


		#region Public Properties

		/// <summary>
		/// Gets the type of the item.
		/// </summary>
		public IshType IshType
		{
			get { return ishType; }
		}

		/// <summary>
		/// Gets or sets the structure layout of the ish item.
		/// </summary>
		public StructureLayout Layout
		{
			get { return layout; }
			set
			{
				if (value != null)
				{
					bool matchFound = false;

					foreach (IshType type in value.IshTypes)
					{
						if (type == ishType)
						{
							matchFound = true;
							break;
						}
					}

					if (!matchFound)
						throw new ArgumentException("value");
				}

				layout = value;
			}
		}

		/// <summary>
		/// Gets the unique identifier/index in the ish object.
		/// </summary>
		public int Id
		{
			get { return name.Id; }
		}

		/// <summary>
		/// Gets the type of the item.
		/// </summary>
		public int Type
		{
			get { return name.Type; }
		}

		/// <summary>
		/// Gets the name of this Ish Item.
		/// </summary>
		public IshItemName Name
		{
			get { return name; }
		}

		#endregion
	}
}
