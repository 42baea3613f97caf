// Stand-in for the outside library Pritatro.Common.Communication.CommonUtil: the ISH items of a codeplug as the
// device layer and the PBA job file hold them (partition number, type and id of each item, and its bytes).
// Only the members that the parts use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// The outcome of a device sequence step.
    /// </summary>
    public enum SequenceManagerResult
    {
        Success,
        Failure
    }

    /// <summary>
    /// Names an ISH item: the partition that holds it, its type and its id. Two headers with the same three
    /// values are equal.
    /// </summary>
    public sealed class IshHeader : IEquatable<IshHeader>
    {
        public IshHeader(byte partitionNumber, ushort ishType, ushort ishId)
        {
            this.PartitionNumber = partitionNumber;
            this.IshType = ishType;
            this.IshID = ishId;
        }

        public byte PartitionNumber { get; private set; }

        public ushort IshType { get; private set; }

        public ushort IshID { get; private set; }

        public bool Equals(IshHeader other)
        {
            return other != null && other.PartitionNumber == this.PartitionNumber && other.IshType == this.IshType
                && other.IshID == this.IshID;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as IshHeader);
        }

        public override int GetHashCode()
        {
            return (this.PartitionNumber << 24) ^ (this.IshType << 12) ^ this.IshID;
        }
    }

    /// <summary>
    /// The bytes of one ISH item (what follows its type, id and size).
    /// </summary>
    public class IshItem
    {
        public IshItem()
        {
            this.Data = new byte[0];
        }

        public IshItem(int length, byte[] data, SequenceManagerResult result)
        {
            this.Data = new byte[length];
            Array.Copy(data, this.Data, length);
            this.Result = result;
        }

        public byte[] Data { get; set; }

        public SequenceManagerResult Result { get; set; }
    }

    /// <summary>
    /// The ISH items of a codeplug, in the order they were added; one item per header.
    /// </summary>
    public class IshItemCollection : IEnumerable<KeyValuePair<IshHeader, IshItem>>
    {
        private readonly List<KeyValuePair<IshHeader, IshItem>> items = new List<KeyValuePair<IshHeader, IshItem>>();

        public int Count
        {
            get { return this.items.Count; }
        }

        /// <summary>
        /// Adds an item; a header that is there already is refused.
        /// </summary>
        public void Add(IshHeader header, IshItem item)
        {
            if (header == null)
            {
                throw new ArgumentNullException("header");
            }
            if (this.ContainsHeader(header))
            {
                throw new ArgumentException("An item with this header is already there", "header");
            }
            this.items.Add(new KeyValuePair<IshHeader, IshItem>(header, item));
        }

        public void AddRange(IshItemCollection collection)
        {
            foreach (KeyValuePair<IshHeader, IshItem> pair in collection)
            {
                this.Add(pair.Key, pair.Value);
            }
        }

        public bool ContainsHeader(IshHeader header)
        {
            return this.items.FindIndex(p => p.Key.Equals(header)) >= 0;
        }

        public bool Remove(IshHeader header)
        {
            return this.items.RemoveAll(p => p.Key.Equals(header)) > 0;
        }

        public IEnumerator<KeyValuePair<IshHeader, IshItem>> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
