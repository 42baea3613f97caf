/*
 * Holds the partitions that make up a codeplug and looks up partitions and item types across them.
 * Both lookups walk the partitions in collection order and stop at the first match, so when a type
 * or value occurs in several partitions the earliest one wins. The partition collection is built
 * with this codeplug passed in. Dispose drops the collection, after which Partitions returns null.
 */
namespace BL.Compile.Core.Ish
{
    using BL.Compile.Core.Ish.Collections;
    using BL.Compile.Interface;
    using System;
    
    public class Codeplug : IDisposable
    {
        private PartitionCollection partitions;

        public Codeplug(params Partition[] partitions)
        {
            if (partitions == null) {
                throw new ArgumentNullException("partitions");
            }
            this.partitions = new PartitionCollection(this);
            foreach (Partition partition in partitions)
            {
                this.partitions.Add(partition);
            }
        }

        /// <summary>
        /// Starts with an empty partition collection and stores the layout standard as given.
        /// </summary>
        public Codeplug(BL.Compile.Interface.CPLayout_Standard std)
        {
            this.partitions = new PartitionCollection(this);
            this.CPLStd = std;
        }

        ~Codeplug()
        {
            this.Dispose(false);
        }

        public PartitionCollection Partitions {
            get { return partitions; }
        }

        public CPLayout_Standard CPLStd { get; set; }

        public void Dispose()
        {
            this.Dispose(true);
            this.partitions = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing here; it is virtual so subclasses can release their own resources.
        /// </summary>
        protected virtual void Dispose(bool disposing) {}

        public Partition Find(IshType ishType)
        {
            if (ishType == null) {
                throw new ArgumentNullException("ishType");
            }
            foreach (Partition partition in this.partitions)
            {
                if (partition.Layouts.Contains(ishType))
                {
                    return partition;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first type with this value found in any partition, or null if no partition
        /// has it.
        /// </summary>
        public IshType Find(int value)
        {
            IshType type = null;
            foreach (Partition partition in this.partitions)
            {
                type = partition.Find(value);
                if (type != null)
                {
                    break;
                }
            }
            return type;
        }
    }
}
