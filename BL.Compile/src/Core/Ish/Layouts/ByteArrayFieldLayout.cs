/*
 * Describes a fixed-offset run of raw bytes in a data area. Packing writes either a
 * ByteArrayValue's bytes or, for any other value, one byte converted from it, at the data-area
 * base plus the layout's Offset. Unpacking needs the owning item to work out how many bytes belong
 * to the field, so the standard Unpack overload is refused and callers use the overload that takes
 * an IshItem. The resulting ByteArrayField is built over the reader's underlying buffer at the
 * field's position.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Exceptions;
using BL.Compile.Core.Ish.Fields;
using BL.Compile;
using Pritatro.Common.Communication.CommonUtil;
using BL.Compile.Core.ISHBasic;
using BL.Compile.Interface;

namespace BL.Compile.Core.Ish.Layouts
{
    public class ByteArrayFieldLayout : FieldLayout
    {
        /// <summary>
        /// Byte count reported by Size; it is the unpack length only for composite items, while
        /// list items compute their length from entry size and count.
        /// </summary>
        private int size;

        public ByteArrayFieldLayout(string name, int byteOffset, int size)
            : base(name, System.TypeCode.Object, byteOffset, FieldJustification.RIGHT)
        {
            this.size = size;
        }

        public override int Size
        {
            get
            {
                return size;
            }
        }

        /// <summary>
        /// ByteArray needs special packing for what we do now. A signature should be defined to signify
        /// asking for the parameters for header and listEntry count.
        /// </summary>
        public override void Pack(PartitionIOProvider ioProvider, BL.Compile.Core.Utility.LogHelper logHelper, object value, long dataAreaBaseOffset)
        {
            if (value is ByteArrayValue)
            {
                PackByteArrayField(ioProvider, logHelper, this, value, dataAreaBaseOffset);
            }
            else
            {
                #region MaxTonalOff change. Remove after updatePCR layout
                PackByteArrayField_RemoveAfterUpdatePCRLayout(ioProvider, logHelper, this, value,
                    dataAreaBaseOffset);
                #endregion MaxTonalOff change. Remove after updatePCR layout
            }
        }

        /// <summary>
        /// ByteArray needs a special unpacking based on an item to calculate the proper size, might be Partition item
        /// or other. We provide a signature requiring an item to calculate the size.
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        public override void Unpack(ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        {
            // Always throws, because a byte array's length depends on its item; callers have to
            // dispatch to the IshItem overload instead, as Unpacker.UnpackDataArea does.
            throw new NotSupportedException();
        }
        #region CPS Integration
        /// <summary>
        /// Unpack data - with item calculation.
        /// </summary>
        /// <param name="item">Used to determine the proper size of the buffer.</param>
        public void Unpack(IshItem item, ByteBufferStreamReader reader, FieldCollection unpackedFields, int baseOffset)
        #endregion CPS Integration
        {
            UnpackByteArrayField(item, reader, this, unpackedFields, baseOffset + Offset);
        }

        private void PackByteArrayField(PartitionIOProvider ioProvider, BL.Compile.Core.Utility.LogHelper logHelper, ByteArrayFieldLayout layout, object value, long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            // The whole array is written whatever its length; Size does not limit it here.
            byte[] buffer = ((ByteArrayValue)value).Data.ToArray();

            logHelper.LogByteArrayField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, buffer);
            ioProvider.Writer.Write(buffer);
        }

        #region MaxTonalOff change. Remove after updatePCR layout
        private void PackByteArrayField_RemoveAfterUpdatePCRLayout(PartitionIOProvider ioProvider, BL.Compile.Core.Utility.LogHelper logHelper, ByteArrayFieldLayout layout, object value,
            long dataAreaBaseOffset)
        {
            ioProvider.Writer.BaseStream.Position = dataAreaBaseOffset + layout.Offset;
            // Convert.ToByte throws OverflowException for numbers outside 0 to 255 and can throw
            // for values it cannot convert, which aborts packing of this field.
            byte data = Convert.ToByte(value, CultureInfo.InvariantCulture);

            logHelper.LogIntegerField(ioProvider.Logger, layout.Name, ioProvider.Writer.BaseStream.Position, data);
            ioProvider.Writer.Write(data);
        }
        #endregion MaxTonalOff change. Remove after updatePCR layout

        private void UnpackByteArrayField(IshItem item, ByteBufferStreamReader reader, ByteArrayFieldLayout layout,
            FieldCollection unpackedFields, int offset)
        {
            reader.BaseStream.Position = offset;
            ByteBufferStream stream = reader.BaseStream;
            int length = 0;

            #region CPS Integration
            if (item is ListHeaderItem)
            {
                ListHeaderItem listHeaderItem = (ListHeaderItem)item;
                // For a list header the bytes span every entry: an entry size of 4 with a count of
                // 3 gives 12 bytes.
                length = listHeaderItem.ListEntrySize * (listHeaderItem.Count);
            }
            else if (item is ListListletItem)
            {
                ListListletItem listListItem = (ListListletItem)item;
                // A listlet multiplies the entry size from its own layout by its own count.
                length = listListItem.Layout.ListEntrySize * listListItem.Count;
            }
            else if (item is CompositeItem)
            {
                length = layout.Size;
            }
            else
            {
                // Items other than list headers, listlets and composites are rejected.
                throw new NotSupportedException();
            }
            #endregion CPS Integration
            // No bytes are read through the reader; the field is handed the stream's internal
            // buffer, its current position (the offset set above) and the computed length.
            unpackedFields.Add(new ByteArrayField(layout, stream.InternalGetBuffer(), stream.InternalGetPosition(), length));
        }
    }
}
