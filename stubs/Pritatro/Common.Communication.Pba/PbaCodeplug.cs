// Stand-in for the outside library Pritatro.Common.Communication.Pba: the codeplug that a PBA job file carries (its
// partitions, each a list of ISH item blocks), the PBA's file form, and the fields a write is checked against. The
// file is the XML of the PbaObject (PbaObject/Codeplug/Partition/Block/PacketValue, the bytes in base64).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.Communication.Pba
{
    [Serializable]
    public partial class PbaObject
    {
        /// <summary>
        /// The codeplug's ISH items, partition by partition, block by block.
        /// </summary>
        public IshItemCollection GetCodeplugInIshItemCollection()
        {
            IshItemCollection collection = new IshItemCollection();
            if (this.CodeplugData == null)
            {
                return collection;
            }
            foreach (DataPartition partition in this.CodeplugData.DataPartitions)
            {
                foreach (DataBlock block in partition.DataBlocks)
                {
                    byte[] data = block.PacketValue ?? new byte[0];
                    collection.Add(new IshHeader(partition.PartitionNumber, block.BlockType, block.BlockId),
                        new IshItem(data.Length, data, SequenceManagerResult.Success));
                }
            }
            return collection;
        }

        /// <summary>
        /// Replaces the codeplug's partitions with the given items (the codeplug version stays).
        /// </summary>
        public void SetCodeplug(IshItemCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            if (this.CodeplugData == null)
            {
                this.CodeplugData = new CodeplugData();
            }
            List<DataPartition> partitions = new List<DataPartition>();
            foreach (KeyValuePair<IshHeader, IshItem> pair in collection)
            {
                DataPartition partition = partitions.Find(p => p.PartitionNumber == pair.Key.PartitionNumber);
                if (partition == null)
                {
                    partition = new DataPartition { PartitionNumber = pair.Key.PartitionNumber };
                    partitions.Add(partition);
                }
                partition.DataBlocks.Add(new DataBlock
                {
                    BlockType = pair.Key.IshType,
                    BlockId = pair.Key.IshID,
                    PacketValue = (byte[])pair.Value.Data.Clone()
                });
            }
            this.CodeplugData.DataPartitions = partitions;
        }

        /// <summary>
        /// Writes the PBA to a file.
        /// </summary>
        public void Serialize(string filePath)
        {
            File.WriteAllBytes(filePath, this.SerializeToBytes());
        }

        public byte[] SerializeToBytes()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new XmlSerializer(typeof(PbaObject)).Serialize(stream, this);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads a PBA written by <see cref="Serialize"/>; null for a file that is not a PBA.
        /// </summary>
        public static PbaObject DeserializeFrom(string filePath)
        {
            try
            {
                return DeserializeFromBytes(File.ReadAllBytes(filePath), false);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a PBA from its bytes; an encrypted PBA is not read by this stand-in.
        /// </summary>
        public static PbaObject DeserializeFromBytes(byte[] data, bool encrypted)
        {
            if (encrypted)
            {
                throw new NotSupportedException("Encrypted PBA files are not read by this stand-in");
            }
            using (MemoryStream stream = new MemoryStream(data))
            {
                return (PbaObject)new XmlSerializer(typeof(PbaObject)).Deserialize(stream);
            }
        }
    }

    [Serializable]
    public partial class CodeplugData
    {
        private List<DataPartition> dataPartitions = new List<DataPartition>();

        [XmlElement("Partition")]
        public List<DataPartition> DataPartitions
        {
            get { return this.dataPartitions; }
            set { this.dataPartitions = value ?? new List<DataPartition>(); }
        }
    }

    /// <summary>
    /// A partition of the codeplug: its number and its blocks.
    /// </summary>
    [Serializable]
    public class DataPartition
    {
        private List<DataBlock> dataBlocks = new List<DataBlock>();

        [XmlAttribute("Number")]
        public byte PartitionNumber { get; set; }

        [XmlElement("Block")]
        public List<DataBlock> DataBlocks
        {
            get { return this.dataBlocks; }
            set { this.dataBlocks = value ?? new List<DataBlock>(); }
        }
    }

    /// <summary>
    /// One ISH item of a partition: its type, id and bytes.
    /// </summary>
    [Serializable]
    public class DataBlock
    {
        [XmlAttribute("Type")]
        public ushort BlockType { get; set; }

        [XmlAttribute("Id")]
        public ushort BlockId { get; set; }

        public byte[] PacketValue { get; set; }

        /// <summary>
        /// Gets the block's length in bits.
        /// </summary>
        [XmlIgnore]
        public int LegthInBits
        {
            get { return this.PacketValue == null ? 0 : this.PacketValue.Length * 8; }
        }
    }

    /// <summary>
    /// A kind of block the codeplug may hold: its partition and ISH type.
    /// </summary>
    [Serializable]
    public class DataBlockType
    {
        public DataBlockType()
        {
        }

        public DataBlockType(byte partitionNumber, ushort blockType)
        {
            this.PartitionNumber = partitionNumber;
            this.BlockType = blockType;
        }

        public byte PartitionNumber { get; set; }

        public ushort BlockType { get; set; }
    }

    public partial class ValidationField
    {
        public ValidationField()
        {
        }

        /// <summary>
        /// A copy of another field's slice (its block type, offset and length).
        /// </summary>
        public ValidationField(ValidationField other)
        {
            this.BlockType = other.BlockType;
            this.OffsetInBits = other.OffsetInBits;
            this.LengthInBits = other.LengthInBits;
        }

        public ushort BlockType { get; set; }

        public int BlockID { get; set; }

        public int PartitionID { get; set; }

        public uint OffsetInBits { get; set; }

        public uint LengthInBits { get; set; }

        public byte[] Content { get; set; }

        public bool BypassMissing { get; set; }
    }
}
