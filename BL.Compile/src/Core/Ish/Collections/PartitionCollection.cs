/*
 * Keeps a codeplug's partitions, at most one per PartitionType, and sets each added partition's
 * Parent to the owning codeplug. Collection<T> routes Add and Insert through the overridden
 * InsertItem, which enforces both rules. Lookups scan linearly in insertion order.
 */
namespace BL.Compile.Core.Ish.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using BL.Compile.Interface;

    /// <summary>
    /// The partitions of a codeplug, in the order they were added; one partition per partition type.
    /// </summary>
    public class PartitionCollection : Collection<Partition>, IPartitionCollectionFind
    {
        private Codeplug parent;

        public PartitionCollection(Codeplug parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            this.parent = parent;
        }

        /// <summary>
        /// Assigning through the indexer calls SetItem, which is not overridden, so the null,
        /// duplicate and Parent steps apply to Add and Insert only.
        /// </summary>
        protected override void InsertItem(int index, Partition item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // A second partition of a type already present throws ArgumentException and leaves the
            // collection unchanged.
            if (this.Find(item.PartitionType) != null)
            {
                throw new ArgumentException("item");
            }
            // Parent is assigned before the base insert, so an out-of-range index still leaves it
            // set.
            item.Parent = this.parent;
            base.InsertItem(index, item);
        }

        public Partition Find(PartitionType type)
        {
            return this.Find(p => p.PartitionType == type);
        }

        public Partition Find(Predicate<Partition> match)
        {
            foreach (Partition partition in this)
            {
                if (match(partition))
                {
                    return partition;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new list, empty when nothing matches.
        /// </summary>
        public ICollection<Partition> FindAll(Predicate<Partition> match)
        {
            List<Partition> result = new List<Partition>();
            foreach (Partition partition in this)
            {
                if (match(partition))
                {
                    result.Add(partition);
                }
            }
            return result;
        }
    }
}
