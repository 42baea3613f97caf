/*
 * Builds items from a reader positioned at an item's body inside one shared byte array. Instead of
 * copying, each method wraps slices of that array in read-only ByteBufferStreams. It then advances
 * the reader past the consumed bytes with InternalEmulateRead, so the reader ends at the next
 * item. Composite and listlet items wrap their body as one slice. List headers parse a 12-byte
 * fixed header, then split the rest into a header-data region and a list-entry region.
 */
using System;
using System.Linq;
using BL.Compile.Core.ISHBasic;
using BL.Compile.Interface;

namespace BL.Compile.Core.Ish {
    internal class IshItemV2Factory : IshItemFactory {
        public override CompositeItem CreateItem(CompositeType ishType, int id, Layouts.CompositeLayout layout,
            int length, ByteBufferStreamReader reader) {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            var stream = reader.BaseStream;
            var buf = stream.InternalGetBuffer();
            // The absolute index into buf, including the stream's origin, which is what the slice
            // constructor expects.
            var origin = stream.InternalGetPosition();
            ByteBufferStream tempStream = null;
            CompositeItem item;
            try {
                // Throws if buf holds fewer than length bytes after origin.
                tempStream = new ByteBufferStream(buf, origin, length, false);
                // Advances the reader by up to length bytes, clamped at its end.
                stream.InternalEmulateRead(length);
                item = new CompositeItem(ishType, id, tempStream, layout);
                // Clearing tempStream hands ownership to the item, so the finally block closes it
                // only if the CompositeItem constructor throws.
                tempStream = null;
            }
            finally {
                if (tempStream != null) {
                    tempStream.Close();
                }
            }
            return item;
        }

        public override ListHeaderItem CreateItem(ListHeaderType ishType, int id, Layouts.ListLayout layout, int length,
            ByteBufferStreamReader reader) {
            if (length <= 0) {
                throw new ArgumentOutOfRangeException("length");
            }

            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            // Six 16-bit fields follow, 12 bytes in all, which is why 12 is subtracted from length
            // below.
            var resvIn1 = reader.ReadInt16();
            var listEntrySize = reader.ReadUInt16();

            if (listEntrySize != 0) {
                var predefinedListEntrySize = layout.ListEntryLayout.Size;
            }

            var capacity = reader.ReadUInt16();
            var currentLen = reader.ReadUInt16();
            var listItemCapacity = layout.HeaderCapacity;
            var headerDataStreamPosition = 0;
            var listEntryCount = 0;
            var resvIn2_Hi = reader.ReadUInt16();
            var resvIn2_Lo = reader.ReadUInt16();
            var name = new IshItemName(resvIn2_Hi, resvIn2_Lo);

            // Despite its name, this holds the size of the header data area taken from the layout,
            // not a position.
            headerDataStreamPosition = layout.HeaderDataAreaSize;
            if (listEntrySize != 0) {
                // Entries fill what is left after the fixed 12 bytes and the data area: length 63,
                // area 16, entry size 8 gives (63-12-16)/8 = 4, and the partial entry is dropped.
                // An entry size of 0 leaves the count at 0.
                listEntryCount = (length - 12 - headerDataStreamPosition) / listEntrySize;
            }

            var headerStream = reader.BaseStream;
            var buf = headerStream.InternalGetBuffer();
            headerStream.InternalGetOriginAndLength(out var originalStreamOrigin, out _);
            // Absolute index into buf of the first byte after the fixed header, that is, the
            // origin plus the relative Position.
            var headerStreamPosition = originalStreamOrigin + headerStream.Position;

            var headerDataOffset = INVALID_OFFSET; // Offset of replicated header data
            var listEntriesOffset = INVALID_OFFSET;
            // The data area is sliced only when the layout defines fields for it and its size is
            // positive; otherwise its offset stays INVALID_OFFSET and the item receives a null
            // stream.
            if (layout.HeaderDataAreaLayout != null && layout.HeaderDataAreaLayout.FieldLayouts != null &&
                layout.HeaderDataAreaLayout.FieldLayouts.Count() > 0 && headerDataStreamPosition > 0) {
                // Throws InvalidDataException if the reader has fewer bytes left than the area
                // needs.
                ValidateOffset(headerDataStreamPosition, headerStream);
                headerDataOffset = (int) headerStreamPosition;
                headerStreamPosition += (uint) headerStream.InternalEmulateRead(headerDataStreamPosition);
            }

            var listEntriesSize = 0;
            if (listEntryCount > 0) {
                listEntriesSize = listEntryCount * listEntrySize;
                ValidateOffset(listEntriesSize, headerStream);
                listEntriesOffset = (int) headerStreamPosition;
                headerStreamPosition += (uint) headerStream.InternalEmulateRead(listEntriesSize);
            }

            // Skips bytes that belong to neither region, so the reader lands on the next item: in
            // the example above, 63-12-16-32 = 3 bytes.
            int numOfBytesLeftToProcess = length - 12 - headerDataStreamPosition - listEntriesSize;
            if (numOfBytesLeftToProcess > 0) {
                headerStream.InternalEmulateRead(numOfBytesLeftToProcess);
            }

            return new ListHeaderItem(ishType, id, capacity, listItemCapacity, currentLen,
                this.CreateBufferStream(buf, headerDataOffset, headerDataStreamPosition),
                listEntryCount, this.CreateBufferStream(buf, listEntriesOffset, listEntriesSize),
                listEntrySize, name, layout);
        }

        public override ListListletItem CreateItem(ListListletType ishType, int id, Layouts.ListLayout layout,
            int length, ByteBufferStreamReader reader) {
            if (length <= 0) {
                throw new ArgumentOutOfRangeException("length");
            }

            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            // The 6 bytes read next (two name halves and the entry data) are subtracted so the
            // slice covers only the rest; a length below 6 gives a negative count, which the
            // ByteBufferStream constructor rejects.
            var listlet_length = length;
            var resvIn2_Hi = reader.ReadUInt16();
            var resvIn2_Lo = reader.ReadUInt16();
            var name = new IshItemName(resvIn2_Hi, resvIn2_Lo);
            var listEntryData = reader.ReadUInt16();

            listlet_length -= 6;

            var stream = reader.BaseStream;
            var buf = stream.InternalGetBuffer();
            var origin = stream.InternalGetPosition();
            ListListletItem item = null;
            ByteBufferStream tempStream = null;
            try {
                tempStream = new ByteBufferStream(buf, origin, listlet_length, false);
                stream.InternalEmulateRead(listlet_length);

                item = new ListListletItem(ishType, id, listEntryData, tempStream, name, layout);
                // Same hand-off as in the composite overload: the finally block closes the slice
                // only if the item constructor throws.
                tempStream = null;
            }
            finally {
                if (tempStream != null) {
                    tempStream.Close();
                }
            }
            return item;
        }
    }
}
