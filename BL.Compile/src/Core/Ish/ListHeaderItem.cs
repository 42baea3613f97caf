namespace BL.Compile.Core.Ish
{
    using BL.Compile.Core.Ish.Layouts;
    using BL.Compile.Interface;

    /// <summary>
    /// The header item of a list: the list's capacities, its header data area, the entries that fit in
    /// the header and the name of its first listlet.
    /// </summary>
    public class ListHeaderItem : IshItem, IListNode
    {
        private int listCapacity;
        private int headerCapacity;
        private int listletCapacity;
        private DataArea headerDataArea;
        private int headerDataAreaSize;
        private int count;
        private DataArea headerListEntries;
        private int listEntrySize;
        private IshItemName next;

        /// <summary>
        /// Header data and entries are given as streams over the item's bytes; a null stream means none.
        /// </summary>
        public ListHeaderItem(ListHeaderType ishType, int id, int listCapacity, int headerCapacity, int listletCapacity,
            ByteBufferStream headerData, int count, ByteBufferStream entries, int listEntrySize, IshItemName next,
            ListLayout layout)
            : base(ishType, id, layout)
        {
            this.listCapacity = listCapacity;
            this.headerCapacity = headerCapacity;
            this.listletCapacity = listletCapacity;
            if (headerData != null)
            {
                this.headerDataArea = new DataArea(headerData);
                this.headerDataAreaSize = (int)headerData.Length;
            }
            this.count = count;
            if (entries != null)
            {
                this.headerListEntries = new DataArea(entries);
            }
            this.listEntrySize = listEntrySize;
            this.next = next;
        }

        public ListHeaderType Type
        {
            get { return this.IshType as ListHeaderType; }
        }

        public new ListLayout Layout
        {
            get { return base.Layout as ListLayout; }
        }

        public int ListCapacity
        {
            get { return this.listCapacity; }
        }

        public int HeaderCapacity
        {
            get { return this.headerCapacity; }
        }

        public int ListletCapacity
        {
            get { return this.listletCapacity; }
        }

        public DataArea HeaderDataArea
        {
            get { return this.headerDataArea; }
        }

        public int HeaderDataAreaSize
        {
            get { return this.headerDataAreaSize; }
        }

        /// <summary>
        /// Gets the entries held in the header itself (null when it holds none).
        /// </summary>
        public DataArea HeaderListEntries
        {
            get { return this.headerListEntries; }
        }

        public int ListEntrySize
        {
            get { return this.listEntrySize; }
        }

        /// <summary>
        /// Gets the count of entries held in the header.
        /// </summary>
        public int Count
        {
            get { return this.count; }
        }

        /// <summary>
        /// Gets the name of the first listlet.
        /// </summary>
        public IshItemName Next
        {
            get { return this.next; }
        }

        public DataArea Entries
        {
            get { return this.headerListEntries; }
        }

        public override int Length
        {
            get
            {
                return this.headerDataAreaSize + this.count * this.listEntrySize;
            }
        }
    }
}
