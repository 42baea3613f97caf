namespace BL.Compile.Core.Ish
{
    using System;
    using BL.Compile.Core.Ish.Collections;
    using BL.Compile.Interface;

    /// <summary>
    /// One partition of a codeplug: its type and access right, the byte image that holds its ISH items,
    /// the structure layouts of the items it may hold, the items read from the image, and the id
    /// tracker that hands out item ids while packing.
    /// </summary>
    public class Partition : IDisposable
    {
        private PartitionType partitionType;
        private AccessRights accessRight;
        private ByteBufferStream image;
        private bool containIshIndicator;
        private StructureLayoutCollection layouts;
        private IshItemCollection items;
        private IshTypeIdTracker idTracker;
        private Codeplug parent;

        /// <summary>
        /// A partition over an existing image (the image is taken over).
        /// </summary>
        public Partition(PartitionType partitionType, AccessRights accessRight, ByteBufferStream image, bool containIshIndicator)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            this.partitionType = partitionType;
            this.accessRight = accessRight;
            this.image = image;
            this.containIshIndicator = containIshIndicator;
            this.layouts = new StructureLayoutCollection(this);
            this.items = new IshItemCollection(this);
            this.idTracker = new IshTypeIdTracker();
        }

        /// <summary>
        /// A partition with an empty image of the given capacity.
        /// </summary>
        public Partition(PartitionType partitionType, AccessRights accessRight, int capacity)
            : this(partitionType, accessRight, new ByteBufferStream(capacity), false)
        {
        }

        ~Partition()
        {
            this.Dispose(false);
        }

        public PartitionType PartitionType
        {
            get { return this.partitionType; }
        }

        public AccessRights AccessRight
        {
            get { return this.accessRight; }
        }

        /// <summary>
        /// Gets or sets the packed image of the partition.
        /// </summary>
        public ByteBufferStream Image
        {
            get { return this.image; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.image = value;
            }
        }

        /// <summary>
        /// Gets whether each item's data starts with the one-byte structure indicator.
        /// </summary>
        public bool ContainIshIndicator
        {
            get { return this.containIshIndicator; }
        }

        public StructureLayoutCollection Layouts
        {
            get { return this.layouts; }
        }

        public IshItemCollection Items
        {
            get { return this.items; }
        }

        public IshTypeIdTracker IdTracker
        {
            get { return this.idTracker; }
        }

        /// <summary>
        /// Gets the codeplug that holds this partition.
        /// </summary>
        public Codeplug Parent
        {
            get { return this.parent; }
            internal set { this.parent = value; }
        }

        /// <summary>
        /// Returns the ISH type of the given value that a layout of this partition declares, or null.
        /// </summary>
        public IshType Find(int value)
        {
            IshType ishType;
            this.layouts.Find(value, out ishType);
            return ishType;
        }

        /// <summary>
        /// Returns the ISH type of the given name that a layout of this partition declares, or null.
        /// </summary>
        public IshType Find(string name)
        {
            foreach (Layouts.StructureLayout layout in this.layouts)
            {
                foreach (IshType ishType in layout.IshTypes)
                {
                    if (ishType.Name == name)
                    {
                        return ishType;
                    }
                }
            }
            return null;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.image != null)
            {
                this.image.Dispose();
            }
        }
    }
}
