/*
 * Holds byte sizes and offsets for an item's fixed header layout: three 2-byte values for type, id
 * and size, then an optional one-byte structure indicator.
 */
namespace BL.Compile.Engine
{
	public static class ISHConstants
	{
		internal const int ItemHeaderSize = (3 * 2);
		internal const int ItemStructIndicatorSize = (1);		
		internal const int CompositeStandardFieldsSize = 0;
		internal const int ElhStandardFieldsSize = (1 * 9) + (1 * 9);
		internal const int ISHV2_ElhStandardFieldsSize =(1 * 9) + (1 * 3);
		internal const int EllStandardFieldsSize = (1 * 6);
		internal const int CrcSize = 2;

		internal const int ItemTypeOffset = 0;
		internal const int ItemIdOffset = 2;
		internal const int ItemSizeOffset = 4;
		internal const int ItemStructureIndicatorOffset = 6;
		/// <summary>
		/// With header 6 and indicator 1, item data starts at byte 7. The V2 and without-indicator
		/// offsets omit the indicator, so data starts at byte 6.
		/// </summary>
		internal const int ItemDataOffset = ItemHeaderSize + ItemStructIndicatorSize;
		internal const int ISHV2_ItemDataOffset = ItemHeaderSize ;
		internal const int ItemDataOffsetWithoutIndicator = ItemHeaderSize ;
	}
}
