using System;
using System.IO;

using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.ISHBasic;

using BL.Compile.Interface;


namespace BL.Compile.Core.Ish
{
	/// <summary>
	/// Represents an ish item factory for ISHBasic v3.0.
	/// </summary>
	class IshItemV3Factory : IshItemFactory
	{
		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="IshItemV3Factory"/> class.
		/// </summary>
		public IshItemV3Factory()
		{
		}


		#endregion


		#region Public Methods

		/// <summary>
		/// When overridden in a derived class, creates a <see cref="CompositeItem"/>.
		/// </summary>
		/// <param name="ishType">The type of the item.</param>
		/// <param name="id">The identifier/index of the item.</param>
		/// <param name="layout">The layout of the item.</param>
		/// <param name="length">The length of the item.</param>
		/// <param name="reader">The reader.</param>
		/// <returns>the ish item created</returns>
		public override CompositeItem CreateItem(CompositeType ishType, int id, CompositeLayout layout, int length, ByteBufferStreamReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			ByteBufferStream stream = reader.BaseStream;
			byte[] buffer = stream.InternalGetBuffer();
			int origin = stream.InternalGetPosition();

			CompositeItem item = null;
			ByteBufferStream dataStream = null;
			try
			{
				dataStream = new ByteBufferStream(buffer, origin, length, false, false);
				stream.InternalEmulateRead(length);

				item = new CompositeItem(ishType, id, dataStream, layout);

				dataStream = null;
			}
			finally
			{
				if (dataStream != null)
					dataStream.Close();
			}

			return item;
		}


		/// <summary>
		/// When overridden in a derived class, creates a <see cref="ListHeaderItem"/>.
		/// </summary>
		/// <param name="ishType">The type of the item.</param>
		/// <param name="id">The identifier/index of the item.</param>
		/// <param name="layout">The layout of the item.</param>
		/// <param name="length">The length of the item.</param>
		/// <param name="reader">The reader.</param>
		/// <returns>the ish item created</returns>
		public override ListHeaderItem CreateItem(ListHeaderType ishType, int id, ListLayout layout, int length, ByteBufferStreamReader reader)
		{
			if (length <= 0)
				throw new ArgumentOutOfRangeException("length");
			if (reader == null)
				throw new ArgumentNullException("reader");

			int listEntryLayoutSize = reader.ReadUInt16();

			if (listEntryLayoutSize == 0 || listEntryLayoutSize > layout.ListEntryLayout.Size)
				throw new InvalidDataException();

			int listEntryCountFieldValue = reader.ReadUInt16();

			// these are "header_texts" and should be unused this release.
			reader.ReadUInt16();

			int listEntryNumber = reader.ReadUInt16();
			int repeatType = reader.ReadUInt16();
			int listEntryCount = reader.ReadUInt16();

			// these are "list_entry_selector"
			int listEntryFromType = reader.ReadUInt16();
			int listEntryFromId = reader.ReadUInt16();
			IshItemName listEntryFromName = new IshItemName(listEntryFromType, listEntryFromId);

			int firstListletOffset = reader.ReadUInt16();


			ByteBufferStream stream = reader.BaseStream;
			byte[] buffer = stream.InternalGetBuffer();
			int bufferOffset, bufferLength;
			stream.InternalGetOriginAndLength(out bufferOffset, out bufferLength);

			long entryDataOffset = bufferOffset + stream.Position;

			// create entry data stream
			int entryDataOffsetAbs = -1;
			if (firstListletOffset > 0)
			{
				ValidateOffset(firstListletOffset, stream);
				entryDataOffsetAbs = (int)entryDataOffset;
				entryDataOffset += stream.InternalEmulateRead(firstListletOffset);
			}

			// create list data stream
			int listletListOffsetAbs = -1;
			int listletListLength = 0;
			if (listEntryCount > 0)
			{
				listletListLength = listEntryCount * listEntryLayoutSize;
				ValidateOffset(listletListLength, stream);
				listletListOffsetAbs = (int)entryDataOffset;
				entryDataOffset += stream.InternalEmulateRead(listletListLength);
			}


			return new ListHeaderItem(ishType,
									  id,
									  listEntryCountFieldValue,
									  repeatType,
									  listEntryNumber,
									  CreateBufferStream(buffer, entryDataOffsetAbs, firstListletOffset),
									  listEntryCount,
									  CreateBufferStream(buffer, listletListOffsetAbs, listletListLength),
									  listEntryLayoutSize,
									  listEntryFromName,
									  layout);
		}


		/// <summary>
		/// When overridden in a derived class, creates a <see cref="ListListletItem"/>.
		/// </summary>
		/// <param name="ishType">The type of the item.</param>
		/// <param name="id">The identifier/index of the item.</param>
		/// <param name="layout">The layout of the item.</param>
		/// <param name="length">The length of the item.</param>
		/// <param name="reader">The reader.</param>
		/// <returns>the ish item created</returns>
		public override ListListletItem CreateItem(ListListletType ishType, int id, ListLayout layout, int length, ByteBufferStreamReader reader)
		{
			if (length <= 0)
				throw new ArgumentOutOfRangeException("length");
			if (reader == null)
				throw new ArgumentNullException("reader");

			int listSetNo = length;

			int nextListletOffset = reader.ReadUInt16();
			int entryNumberType = reader.ReadUInt16();
			int entryNumberId = reader.ReadUInt16();
			IshItemName entryNumberName = new IshItemName(entryNumberType, entryNumberId);

			listSetNo -= 6;

			ByteBufferStream stream = reader.BaseStream;
			byte[] buffer = stream.InternalGetBuffer();
			int origin = stream.InternalGetPosition();

			ByteBufferStream listStream = null;
			ListListletItem item = null;

			try
			{
				listStream = new ByteBufferStream(buffer, origin, listSetNo, false, false);
				stream.InternalEmulateRead(listSetNo);

				item = new ListListletItem(ishType, id, nextListletOffset, listStream, entryNumberName, layout);

				listStream = null;
			}
			finally
			{
				if (listStream != null)
					listStream.Close();
			}

			return item;
		}

		#endregion
	}
}
