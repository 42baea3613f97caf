/*
 * Wraps an IPartitionLogger so that callers can emit a structured dump of a partition, made of
 * fields, areas, headers, items, list entries and structures, through one switch. Each method
 * forwards its arguments to the matching logger Write call only while LogEnabled is true;
 * otherwise it does nothing. The Start and End methods come in pairs, and the logger receives them
 * in the order they are called, so a caller must close each one it opens.
 * GetItemStructureIndicatorName turns an ItemStructureType into a display label.
 */
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Ish.Loggers;
using System.Text;

namespace BL.Compile.Core.Utility
{
    public class LogHelper
    {
        /// <summary>
        /// Instance-wide switch that every Log method checks. Setting it to false silences all
        /// logging through this helper but leaves the logger itself unchanged.
        /// </summary>
        internal bool LogEnabled = true;
        internal void LogBooleanField(IPartitionLogger logger, string name, long offset, bool value, int bit, byte mask)
        {
            if (LogEnabled)
                logger.WriteBooleanField(name, offset, value, bit, mask);
        }

        /// <summary>
        /// This overload logs a char decoded from a run of bytes, given by data, index and count.
        /// </summary>
        internal void LogCharField(IPartitionLogger logger, string name, long offset, string encoding, char value, byte[] data, int index, int count)
        {
            if (LogEnabled)
                logger.WriteCharField(name, offset, encoding, value, data, index, count);
        }

        /// <summary>
        /// This overload logs a char taken from half of a single byte; upperNibble tells the logger
        /// which half.
        /// </summary>
        internal void LogCharField(IPartitionLogger logger, string name, long offset, string encoding, char value, byte data, bool upperNibble)
        {
            if (LogEnabled)
                logger.WriteCharField(name, offset, encoding, value, data, upperNibble);
        }

        internal void LogIntegerField(IPartitionLogger logger, string name, long offset, object value)
        {
            if (LogEnabled)
                logger.WriteIntegerField(name, offset, value);
        }

        /// <summary>
        /// This overload adds bit-level placement, giving the starting bit offset, the bit width
        /// and the mask, for integers packed into part of a byte or word.
        /// </summary>
        internal void LogIntegerField(IPartitionLogger logger, string name, long offset, object value, int bitOffset, int bits, object mask)
        {
            if (LogEnabled)
                logger.WriteIntegerField(name, offset, value, bitOffset, bits, mask);
        }

        internal void LogIPAddressField(IPartitionLogger logger, string name, long offset, string addressType, byte[] data, int index, int count)
        {
            if (LogEnabled)
                logger.WriteIPAddressField(name, offset, addressType, data, index, count);
        }

        internal void LogItemReferenceField(IPartitionLogger logger, string name, long offset, object type, object id)
        {
            if (LogEnabled)
                logger.WriteItemReferenceField(name, offset, type, id);
        }

        /// <summary>
        /// The overload depends on layout justification. Left-justified strings also pass
        /// layout.Terminator, while every other justification uses the form without a terminator.
        /// Only the encoding's display name reaches the logger.
        /// </summary>
        internal void LogStringField(IPartitionLogger logger, string name, long offset, Encoding encoding, StringFieldLayout layout, string value)
        {
            if (LogEnabled)
            {
                if (layout.Justification == FieldJustification.Left)
                    logger.WriteStringField(name, offset, layout.Size, encoding.EncodingName, layout.Terminator, value);
                else
                    logger.WriteStringField(name, offset, layout.Size, encoding.EncodingName, value);
            }
        }

        internal void LogPaddingField(IPartitionLogger logger, long offset, int size, byte padByte)
        {
            if (LogEnabled)
                logger.WritePaddingField(offset, size, padByte);
        }

        internal void LogByteArrayField(IPartitionLogger logger, string name, long offset, byte[] value)
        {
            if (LogEnabled)
                logger.WriteByteArrayField(name, offset, value);
        }

        /// <summary>
        /// The three data-area starts differ only in the fixed label passed to WriteStartArea; the
        /// label is what the logger shows for the area.
        /// </summary>
        internal void LogStartCompositeDataArea(IPartitionLogger logger, long offset)
        {
            if (LogEnabled)
                logger.WriteStartArea("Composite Data Area", offset);
        }

        /// <summary>
        /// Every End*DataArea method calls the same WriteEndArea, so it closes whichever area was
        /// opened most recently, whatever its label.
        /// </summary>
        internal void LogEndCompositeDataArea(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndArea();
        }

        internal void LogStartListHeaderDataArea(IPartitionLogger logger, long offset)
        {
            if (LogEnabled)
                logger.WriteStartArea("Header Data Area", offset);
        }

        internal void LogEndListHeaderDataArea(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndArea();
        }

        internal void LogStartListEntriesDataArea(IPartitionLogger logger, long offset)
        {
            if (LogEnabled)
                logger.WriteStartArea("List Entries Data Area", offset);
        }

        internal void LogEndListEntriesDataArea(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndArea();
        }

        /// <summary>
        /// Each of the header, item, item-data and list-entry starts pairs with its own End method.
        /// These send distinct logger calls, unlike the data-area ends.
        /// </summary>
        internal void LogStartHeader(IPartitionLogger logger, long offset, int size)
        {
            if (LogEnabled)
                logger.WriteStartHeader(offset, size);
        }

        internal void LogEndHeader(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndHeader();
        }

        internal void LogStartItem(IPartitionLogger logger, string name, long offset, int size)
        {
            if (LogEnabled)
                logger.WriteStartItem(name, offset, size);
        }

        internal void LogEndItem(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndItem();
        }

        internal void LogStartItemData(IPartitionLogger logger, long offset, int size)
        {
            if (LogEnabled)
                logger.WriteStartItemData(offset, size);
        }

        internal void LogEndItemData(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndItemData();
        }

        internal void LogStartListEntry(IPartitionLogger logger, long offset)
        {
            if (LogEnabled)
                logger.WriteStartListEntry(offset);
        }

        internal void LogEndListEntry(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndListEntry();
        }

        /// <summary>
        /// The id is passed through unchanged for the logger to print beside the partition name.
        /// </summary>
        internal void LogStartPartition(IPartitionLogger logger, string name, long offset, int id)
        {
            if (LogEnabled)
                logger.WriteStartPartition(name, offset, id);
        }

        internal void LogEndPartition(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndPartition();
        }

        internal void LogStartStructure(IPartitionLogger logger, string name, long offset, int size, string type)
        {
            if (LogEnabled)
                logger.WriteStartStructure(name, offset, size, type);
        }

        internal void LogEndStructure(IPartitionLogger logger)
        {
            if (LogEnabled)
                logger.WriteEndStructure();
        }

        /// <summary>
        /// Composite maps to "Composite", ListHeader to "Extensible List Header" and ListListlet to
        /// "Extensible List Listlet". Any other value throws NotSupportedException. This method
        /// ignores LogEnabled.
        /// </summary>
        internal string GetItemStructureIndicatorName(ItemStructureType structureType)
        {
            switch (structureType)
            {
                case ItemStructureType.Composite:
                    return "Composite";
                case ItemStructureType.ListHeader:
                    return "Extensible List Header";
                case ItemStructureType.ListListlet:
                    return "Extensible List Listlet";
                default:
                    throw new System.NotSupportedException();
            }
        }
    }
}
