/*
 * Converts codeplug data between an IshItemCollection and per-partition byte images, where every
 * item is a 6-byte header (type, ID and data length, two bytes each) followed by its data bytes.
 * Writing first totals each partition's size with GetPartitionSizes so every stream is created at
 * its final size, then appends items in collection order with header fields high byte first.
 * Reading walks each partition stream record by record through ReadUInt16FromStream until the
 * stream is used up. Both directions and ReadUInt16FromStream use the same two-byte buffer field,
 * so an instance holds state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

using BL.Compile.Interface;
using BL.Compile.Core.Definitions;
using BL.Compile.Core.Ish;
using BL.Compile.Definitions;

using Pritatro.Common.Communication.CommonUtil;
using IshItem = Pritatro.Common.Communication.CommonUtil.IshItem;

namespace BL.Compile.Service
{
    /// <summary>
    /// Provides functionalities to convert codeplug between IshItemCollection and MemoryStream
    /// </summary>
    public class CodeplugFormatConverter
    {
        /// <summary>
        /// Header size in partition image
        /// </summary>
        private const int IshItemHeaderSize = 6;

        /// <summary>
        /// Read buffer
        /// </summary>
        private byte[] buffer;

        #region ~Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeplugFormatConverter"/> class
        /// </summary>
        public CodeplugFormatConverter()
        {
            // Two bytes fit exactly one 16-bit header field.
            this.buffer = new byte[2];
        }

        #endregion ~Constructor

        #region Public  Methods

        /// <summary>
        /// Convert IshItemCollection to MemoryStream
        /// </summary>
        /// <param name="collection">IshItemCollection object to convert</param>
        /// <returns>Codeplug in MemoryStream format</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "ByteBufferStream never be disposed here. It will be disposed by caller outside of Refinement Compiler library.")]
        internal Dictionary<PartitionType, ByteBufferStream> Convert(IshItemCollection collection)
        {
            if (null == collection)
            {
                throw new ArgumentNullException("collection");
            }

            // Example: a partition holding items with 10 and 4 data bytes gets (6 + 10) + (6 + 4)
            // = 26 bytes.
            Dictionary<int, int> type2Size = this.GetPartitionSizes(collection);

            Dictionary<PartitionType, ByteBufferStream> table = new Dictionary<PartitionType, ByteBufferStream>();
            ByteBufferStream stream = null;
            ByteBufferStream codeplugstream = null;
            bool pass = false;
            // Streams whose item was written completely, kept so they can all be closed if a later
            // item fails.
            List<ByteBufferStream> list = new List<ByteBufferStream>();
            foreach (KeyValuePair<IshHeader, IshItem> pair in collection)
            {
                try
                {
                    pass = false;
                    // The first item of a partition creates its stream at the precomputed size;
                    // later items of that partition append to the same stream.
                    if (!table.TryGetValue((PartitionType)pair.Key.PartitionNumber, out stream))
                    {
                        codeplugstream = new ByteBufferStream(type2Size[pair.Key.PartitionNumber]);
                        table.Add((PartitionType)pair.Key.PartitionNumber, codeplugstream);
                    }
                    else
                    {
                        codeplugstream = stream;
                    }

                    // High byte first, so an IshType of 0x1234 is written as 0x12 then 0x34; the
                    // value rebuilt from the buffer is used only for logging.
                    this.buffer[0] = (byte)(pair.Key.IshType >> 8);
                    this.buffer[1] = (byte)(pair.Key.IshType);
                    codeplugstream.Write(this.buffer, 0, 2);
                    int intIshType = (this.buffer[0] << 8) + this.buffer[1];

                    this.buffer[0] = (byte)(pair.Key.IshID >> 8);
                    this.buffer[1] = (byte)(pair.Key.IshID);
                    codeplugstream.Write(this.buffer, 0, 2);
                    int intIshID = (this.buffer[0] << 8) + this.buffer[1];

                    // The length is stored in 16 bits, matching the length field the reader
                    // expects.
                    this.buffer[0] = (byte)((ushort)pair.Value.Data.Length >> 8);
                    this.buffer[1] = (byte)((ushort)pair.Value.Data.Length);

                    codeplugstream.Write(this.buffer, 0, 2);
                    int intIshDataLength = (this.buffer[0] << 8) + this.buffer[1];
                    Loger.Debug(string.Format(CultureInfo.InvariantCulture, "Collection->Image => Part: {0}, Type: {1}, ID: {2}, Size: {3}", pair.Key.PartitionNumber, intIshType, intIshID, intIshDataLength));
                    // The data bytes follow their header directly, so the next header starts right
                    // after them.
                    codeplugstream.Write(pair.Value.Data, 0, pair.Value.Data.Length);
                    pass = true;
                }
                finally
                {
                    // If writing threw, the current stream and every stream written so far are
                    // closed before the exception leaves the method, and no table is returned.
                    if (!pass)
                    {
                        codeplugstream.Close();
                        foreach(ByteBufferStream m in list)
                        {
                            m.Close();
                        }
                    }
                    else
                    {
                        list.Add(codeplugstream);
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// Convert codeplug in MemoryStream to IshItemCollection
        /// </summary>
        /// <param name="codeplug">Codeplug in MemoryStream format</param>
        /// <param name="IsBigEndian">Flag indicating whether binary stream is big endian</param>
        /// <returns>Converted IshItemCollection object</returns>
        internal IshItemCollection Convert(Dictionary<int, MemoryStream> codeplug, bool IsBigEndian = false)
        {
            if (null == codeplug)
            {
                throw new ArgumentNullException("table");
            }

            IshItemCollection collection = new IshItemCollection();
            IshHeader h;
            IshItem item;
            ushort intIshType, intIshID, intIshDataLength;
            byte partition = 0;
            byte[] data;
            
            foreach (KeyValuePair<int, MemoryStream> kvp in codeplug)
            {
                // Only the low eight bits of the dictionary key are kept as the partition number.
                partition = (byte)kvp.Key;
                // Reads from the stream's current position, so each stream must be placed at the
                // start of its first record.
                while (kvp.Value.Position < kvp.Value.Length)
                {
                    try
                    {
                        // Fields are read in the order the writer emits them: type, ID, then data
                        // length.
                        intIshType = ReadUInt16FromStream(kvp.Value,IsBigEndian);
                        intIshID = ReadUInt16FromStream(kvp.Value,IsBigEndian);
                        intIshDataLength = ReadUInt16FromStream(kvp.Value, IsBigEndian);

                        Loger.Debug(string.Format(CultureInfo.InvariantCulture, "Image->Collection => Type: {0}, ID: {1}, Size: {2}", intIshType, intIshID, intIshDataLength));
                        
                        // A length of zero gives an empty data array, and the item is still added.
                        data = new byte[(int)intIshDataLength];
                        // A short read means the image ends inside a record's data.
                        if (kvp.Value.Read(data, 0, data.Length) != data.Length)
                        {
                            throw new IOException("End of stream reached");
                        }

                        h = new IshHeader(partition, intIshType, intIshID);
                        item = new IshItem(data.Length, data, SequenceManagerResult.Success);

                        collection.Add(h, item);
                    }
                    catch (IOException e)
                    {
                        // The error is traced and rethrown, so the partly filled collection is
                        // discarded.
                        System.Diagnostics.Trace.WriteLine("Codeplug convert error : " + e.Message);
                        throw;
                    }
                }

                // Reached only if the position had already passed the stream's length before or
                // during reading.
                if (kvp.Value.Position != kvp.Value.Length)
                {
                    throw new IOException("Invalid image");
                }
            }

            return collection;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Read a <see cref="ushort"/> from a <see cref="MemoryStream"/> object
        /// </summary>
        /// <param name="stream">Buffered stream</param>
        /// <param name="isBigEndian">Flag indicating whether in big endian</param>
        /// <returns><see cref="ushort"/> value read from stream</returns>
        private ushort ReadUInt16FromStream(MemoryStream stream, bool isBigEndian = false)
        {
            // A read of fewer than two bytes means the image ends inside a header.
            if (stream.Read(this.buffer, 0, 2) != 2)
            {
                throw new IOException("End of stream reached");
            }

            if (isBigEndian)
            {
                // Reversing the bytes before BitConverter makes a little-endian host read them
                // high byte first.
                Array.Reverse(this.buffer, 0, 2);
            }

            return BitConverter.ToUInt16(this.buffer, 0);
        }

        /// <summary>
        /// Get partition sizes according to IshItemCollection source
        /// </summary>
        /// <param name="collection">IshItemCollection source</param>
        /// <returns>Dictionary Key => Partition number, Value => Partition Size</returns>
        private Dictionary<int, int> GetPartitionSizes(IshItemCollection collection)
        {
            Dictionary<int, int> dict = new Dictionary<int, int>();
            int value;
            // Each item adds its 6-byte header plus its data length to its partition's running
            // total.
            foreach (KeyValuePair<IshHeader, IshItem> pair in collection)
            {
                if (!dict.TryGetValue((int)pair.Key.PartitionNumber, out value))
                {
                    dict.Add((int)pair.Key.PartitionNumber, CodeplugFormatConverter.IshItemHeaderSize + pair.Value.Data.Length);
                }
                else
                {
                    value += CodeplugFormatConverter.IshItemHeaderSize + pair.Value.Data.Length;
                    dict[(int)pair.Key.PartitionNumber] = value;
                }
            }

            return dict;
        }

        #endregion Private Methods
    }
}
