/*
 * Declares the calls a logger receives while describing a partition's byte layout, where each
 * named element carries its offset. Partitions, items, item data, structures, headers, areas and
 * list entries each get a WriteStart and WriteEnd call, and individual values are reported as
 * typed fields in between. Implementations expose their progress through WriteState, whose values
 * name each of those scopes plus Field, CompositeField, Closed and Error.
 */
namespace BL.Compile.Core.Ish.Loggers
{
    public interface IPartitionLogger
    {
        void Close();

        /// <summary>
        /// bit and mask place the boolean on a single bit of the byte at offset, not on a whole
        /// byte.
        /// </summary>
        void WriteBooleanField(string name, long offset, bool value, int bit, byte mask);
        void WriteByteArrayField(string name, long offset, byte[] array);
        /// <summary>
        /// This overload takes a single byte, with upperNibble choosing which half of it holds the
        /// character; the next overload takes a slice of an array instead.
        /// </summary>
        void WriteCharField(string name, long offset, string encoding, char value, byte data, bool upperNibble);
        void WriteCharField(string name, long offset, string encoding, char value, byte[] data, int index, int count);
        void WriteEndArea();
        void WriteEndHeader();
        void WriteEndItem();
        void WriteEndItemData();
        void WriteEndListEntry();
        void WriteEndPartition();
        void WriteEndStructure();
        void WriteIntegerField(string name, long offset, object value);
        /// <summary>
        /// bitOffset, bits and mask let an integer occupy part of a byte range rather than whole
        /// bytes.
        /// </summary>
        void WriteIntegerField(string name, long offset, object value, int bitOffset, int bits, object mask);
        void WriteIPAddressField(string name, long offset, string addressType, byte[] data, int index, int count);
        void WriteItemReferenceField(string name, long offset, object type, object id);
        void WritePaddingField(long offset, int size, byte padByte);
        void WriteStartArea(string name, long offset);
        void WriteStartHeader(long offset, int size);
        void WriteStartItem(string name, long offset, int size);
        void WriteStartItemData(long offset, int size);
        void WriteStartListEntry(long offset);
        void WriteStartPartition(string name, long offset, int id);
        void WriteStartStructure(string name, long offset, int size, string type);
        WriteState WriteState { get; }
        void WriteStringField(string name, long offset, int size, string encoding, char terminator, string value);
        void WriteStringField(string name, long offset, int size, string encoding, string value);
    }

    public enum WriteState
    {
        Start,
        Partition,
        Item,
        ItemData,
        Structure,
        Header,
        Area,
        ListEntry,
        Field,
        CompositeField,
        Closed,
        Error
    }
}
