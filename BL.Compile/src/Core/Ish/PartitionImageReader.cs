/*
 * Walks a partition image item by item. Each Read parses the six-byte header, checks that the item
 * fits, optionally verifies the CRC and rewinds, then builds the item through the factory from the
 * layout the partition declares for its type. The stream is always left at the next item's start,
 * whatever the factory consumed. The constructor rewinds the partition's image to zero, so each
 * new reader starts at the first item.
 */
namespace BL.Compile.Core.Ish
{
    using System;
    using System.Globalization;
    using BL.Compile.Core.ISHBasic;
    using BL.Compile.Core.Ish.Exceptions;
    using BL.Compile.Core.Ish.Layouts;
    using BL.Compile.Interface;

    /// <summary>
    /// Reads the ISH items of a partition image one at a time: [u16 type][u16 id][u16 size][data], the data
    /// starting with the one-byte structure indicator where the partition has one, and ending with the
    /// item's CRC16 where checksums are on. Items whose type no layout of the partition declares are
    /// returned as <see cref="DummyItem"/>.
    /// </summary>
    internal class PartitionImageReader : IDisposable
    {
        private const int ItemHeaderSize = 6;
        private const int CrcSize = 2;

        private Partition partition;
        private Crc16Generator crcGenerator;
        private IshItemFactory itemFactory;
        private bool validateChecksum;
        private bool containIshIndicator;
        private ByteBufferStreamReader reader;
        private IshItem item;

        public PartitionImageReader(Partition partition, Crc16Generator crcGenerator, IshItemFactory itemFactory,
            CPLayout_Standard standard, bool isBigEndian, bool validateChecksum, bool containIshIndicator)
        {
            if (partition == null)
            {
                throw new ArgumentNullException("partition");
            }
            if (itemFactory == null)
            {
                throw new ArgumentNullException("itemFactory");
            }
            this.partition = partition;
            this.crcGenerator = crcGenerator;
            this.itemFactory = itemFactory;
            this.validateChecksum = validateChecksum;
            this.containIshIndicator = containIshIndicator;
            this.partition.Image.Position = 0;
            this.reader = new ByteBufferStreamReader(partition.Image, isBigEndian);
        }

        /// <summary>
        /// Gets the item last read.
        /// </summary>
        public IshItem Item
        {
            get { return this.item; }
        }

        /// <summary>
        /// Reads the next item; false at the end of the image.
        /// </summary>
        public bool Read()
        {
            ByteBufferStream stream = this.reader.BaseStream;
            this.item = null;
            // Fewer than six remaining bytes end the walk, so trailing bytes shorter than a header
            // are ignored.
            if (stream.Length - stream.Position < ItemHeaderSize)
            {
                return false;
            }

            int type = this.reader.ReadUInt16();
            int id = this.reader.ReadUInt16();
            int size = this.reader.ReadUInt16();
            long dataStart = stream.Position;
            // The size counts every byte after the header: the data, any indicator byte and, where
            // checksums are on, the CRC.
            if (dataStart + size > stream.Length)
            {
                throw new PackUnpackException(string.Format(CultureInfo.InvariantCulture,
                    "ISH item [{0}:{1}] of size {2} runs past the end of the partition image", type, id, size));
            }

            int length = size;
            if (this.validateChecksum)
            {
                // With checksums on, size 20 leaves 18 bytes under the CRC and, with an indicator
                // byte, 17 for the factory. The stored CRC is read where Compute leaves the
                // stream, and the stream then returns to the first data byte.
                length -= CrcSize;
                ushort crc = this.crcGenerator.Compute(length, stream);
                ushort expected = this.reader.ReadUInt16();
                if (crc != expected)
                {
                    throw new PackUnpackException(string.Format(CultureInfo.InvariantCulture,
                        "Checksum error in ISH item [{0}:{1}]", type, id));
                }
                stream.Position = dataStart;
            }

            IshType ishType;
            StructureLayout layout = this.partition.Layouts.Find(type, out ishType);
            if (layout == null)
            {
                // Unknown types keep only their type and id; the final reposition skips their
                // bytes.
                this.item = new DummyItem(type, id);
            }
            else
            {
                if (this.containIshIndicator)
                {
                    this.reader.ReadByte();
                    length--;
                }
                this.item = this.itemFactory.CreateItem(ishType, id, layout, length, this.reader);
            }

            // The position comes from the header's size, not from what the factory read, so a
            // factory reading short or long still leaves the walk aligned.
            stream.Position = dataStart + size;
            return true;
        }

        public void Dispose()
        {
            // Only the last item is dropped; the image belongs to the partition, which disposes
            // it.
            this.item = null;
        }
    }
}
