using System;


namespace BL.Compile.Core.Ish
{
	/// <summary>
	/// Represents type information of TypeCode .
	/// </summary>
	public static class TypeCodeInfo
	{
		/// <summary>
		/// Initializes static members of the <see cref="TypeCodeInfo"/> class.
		/// </summary>
		static TypeCodeInfo()
		{
		}

		/// <summary>
		/// Gets maximum bit offset for the type.
		/// </summary>
		/// <param name="typeCode">TypeCode value.</param>
		/// <returns>Bit size of the type.</returns>
		public static int GetTypeMaxBitOffset(TypeCode typeCode)
		{
			return GetTypeBitSize(typeCode) - 1;
		}

		/// <summary>
		/// Gets type szie in bits.
		/// </summary>
		/// <param name="typeCode">TypeCode value.</param>
		/// <returns>Bit size of the type.</returns>
		public static int GetTypeBitSize(TypeCode typeCode)
		{
			if (typeCode == TypeCode.Boolean)
			{
				return 1;
			}

			return GetTypeByteSize(typeCode) * 8;
		}

		/// <summary>
		/// Gets type size in bytes.
		/// </summary>
		/// <param name="typeCode">TypeCode value.</param>
		/// <returns>Byte size of the type.</returns>
		public static int GetTypeByteSize(TypeCode typeCode)
		{
			int result = 0;
			switch (typeCode)
			{
				case TypeCode.Boolean:
					result = 1;
					break;
				case TypeCode.SByte:
					result = 1;
					break;
				case TypeCode.Byte:
					result = 1;
					break;
				case TypeCode.Int16:
					result = 2;
					break;
				case TypeCode.UInt16:
					result = 2;
					break;
				case TypeCode.Int32:
					result = 4;
					break;
				case TypeCode.UInt32:
					result = 4;
					break;
				case TypeCode.Int64:
					result = 8;
					break;
				case TypeCode.UInt64:
					result = 8;
					break;
				case TypeCode.Decimal:
					result = 16;
					break;
				default:
					throw new ArgumentException("typeCode");
			}
			return result;
		}

		/// <summary>
		/// Returns true if the TypeCode belongs to the Integral members (int, char etc).
		/// </summary>
		/// <param name="typeCode">the TypeCode value needed to check whether the instance is Integral or not</param>
		/// <returns>true if the typeCode value is integral else false.</returns>
		public static bool IsIntegralType(TypeCode typeCode)
		{
			bool result = false;

			switch (typeCode)
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
					result = true;
					break;
				default:
					result = false;
					break;
			}

			return result;
		}

		/// <summary>
		/// Returns true if the TypeCode value if it belongs to the
		/// Primitive TypeCode member (int, char, bool, etc).
		/// </summary>
		/// <param name="typeCode">typeCode value</param>
		/// <returns>true if TypeCode value is the subset of Primitive TypeCode </returns>
		public static bool IsPrimitiveType(TypeCode typeCode)
		{
			bool result = false;

			switch (typeCode)
			{
				case TypeCode.Boolean: // bool field
				case TypeCode.Char: // 16 bit Unicode character
				case TypeCode.SByte: // signed 1 byte integral value
				case TypeCode.Byte: // unsigned 1 byte integral value
				case TypeCode.Int16: // signed 2 byte integral value
				case TypeCode.UInt16: // unsigned 2 byte integral value
				case TypeCode.Int32: // signed 4 byte integral value
				case TypeCode.UInt32: // unsigned 4 byte integral value
				case TypeCode.Int64: // signed 8 byte integral values
				case TypeCode.UInt64: // unsigned 8 byte integral values
				case TypeCode.Single:
				case TypeCode.Double:
					result = true;
					break;
				default:
					result = false;
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns true if the TypeCode value is of signed integral type.
		/// </summary>
		/// <param name="typeCode">TypeCode value</param>
		/// <returns>true if TypeCode is of Signed Integral Type else false.</returns>
		public static bool IsSignedIntegralType(TypeCode typeCode)
		{
			bool result = false;

			switch (typeCode)
			{
				case TypeCode.SByte: // signed 1 byte integral value
				case TypeCode.Int16: // signed 2 byte integral value
				case TypeCode.Int32: // signed 4 byte integral value
				case TypeCode.Int64: // signed 8 byte integral values
					result = true;
					break;
				default:
					result = false;
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns true if the TypeCode value is of the unsigned Integral Type.
		/// </summary>
		/// <param name="typeCode">TypeCode value</param>
		/// <returns>true if TypeCode value is of Type Unsigned Integral Type , else false.</returns>
		public static bool IsUnsignedIntegralType(TypeCode typeCode)
		{
			bool result = false;

			switch (typeCode)
			{
				case TypeCode.Byte: // unsigned 1 byte integral value
				case TypeCode.UInt16: // unsigned 2 byte integral value
				case TypeCode.UInt32: // unsigned 4 byte integral value
				case TypeCode.UInt64: // unsigned 8 byte integral values
					result = true;
					break;
				default:
					result = false;
					break;
			}

			return result;
		}
	}
}
