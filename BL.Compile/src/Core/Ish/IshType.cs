using System;

using BL.Compile.Interface;

namespace BL.Compile.Core.Ish
{
	/// <summary>
	/// enumeration of IshTypes
	/// </summary>
	public abstract class IshType : IComparable<IshType>
	{
		#region Private Fields

		private string name;
		private int value;
		private bool isSingleInstance;
		private Partition partition;

		#endregion


		#region Protected Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="IshType"/> class.
		/// </summary>
		/// <param name="name">The name of this type.</param>
		/// <param name="value">The type of the item in the ish object.</param>
		/// <param name="isSingleInstance">If this type is a singleton.</param>
		protected IshType(string name, int value, bool isSingleInstance)
		{
			// null pointer constraint checks
			if (name == null)
				throw new ArgumentNullException("name");

			if (value < 1 || value > 65533)
				throw new ArgumentOutOfRangeException("value");

			this.name = name;
			this.value = value;
			this.isSingleInstance = isSingleInstance;
			this.partition = null;
		}

		#endregion


		#region Public Properties

		/// <summary>
		/// Gets the name of this type.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Gets the type of the item in the ish object.
		/// </summary>
		public int Value
		{
			get { return value; }
		}

		/// <summary>
		/// Gets a value indicating whether this type is a singleton.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if this instance is a singleton;
		/// otherwise, <see langword="false"/> to enable multiple instances.
		/// </value>
		public bool IsSingleInstance
		{
			get { return isSingleInstance; }
		}

		/// <summary>
		/// Gets the partition.
		/// </summary>
		public Partition Partition
		{
			get { return partition; }
			internal set { partition = value; }
		}

		#endregion


		#region IComparable<IshType> Members

		public int CompareTo(IshType other)
		{
			int result = 0;

			if (this is CompositeType)
			{
				if (other is CompositeType)
				{
					result = CompareInstanceCapabilityTo(other);
					if (result == 0)
						result = CompareValueTo(other);
				}
				else if (other is ListHeaderType)
				{
					result = -1;
				}
				else if (other is ListListletType)
				{
					result = -1;
				}
				else
				{
					throw new InvalidCastException();
				}
			}
			else if (this is ListHeaderType)
			{
				if (other is ListHeaderType)
				{
					result = CompareInstanceCapabilityTo(other);
					if (result == 0)
						result = CompareValueTo(other);
				}
				else if (other is CompositeType)
				{
					result = 1;
				}
				else if (other is ListListletType)
				{
					result = -1;
				}
				else
				{
					throw new InvalidCastException();
				}
			}
			else if (this is ListListletType)
			{
				if (other is ListListletType)
				{
					result = CompareInstanceCapabilityTo(other);
					if (result == 0)
						result = CompareValueTo(other);
				}
				else if (other is CompositeType)
				{
					result = 1;
				}
				else if (other is ListHeaderType)
				{
					result = 1;
				}
				else
				{
					throw new InvalidCastException();
				}
			}
			else
			{
				throw new InvalidCastException();
			}

			return result;
		}

		#endregion


		#region IComparable<IshType> Helpers

		private int CompareInstanceCapabilityTo(IshType other)
		{
			if (this.isSingleInstance && !other.isSingleInstance)
				return -1;

			if (!this.isSingleInstance && other.isSingleInstance)
				return 1;

			return 0;
		}


		private int CompareValueTo(IshType other)
		{
			if (this.value < other.value)
				return -1;
			if (this.value > other.value)
				return 1;
			return 0;
		}


		#endregion
	}
}
