/*
 * Holds one listlet of a list: its entry count, its entry bytes and the name of the following
 * listlet, which ListItemReader follows to chain listlets after their header.
 */
namespace BL.Compile.Core.Ish
{
    using BL.Compile.Core.Ish.Layouts;
    using BL.Compile.Interface;

    /// <summary>
    /// A listlet of a list: a count of entries, their data, and the name of the next listlet.
    /// </summary>
    public class ListListletItem : IshItem, IListNode
    {
        private int count;
        private DataArea dataArea;
        private IshItemName next;

        public ListListletItem(ListListletType ishType, int id, int count, ByteBufferStream entries, IshItemName next, ListLayout layout)
            : base(ishType, id, layout)
        {
            this.count = count;
            // A missing entry stream still yields an empty data area, so DataArea, Entries and
            // Length need no null check.
            this.dataArea = entries == null ? new DataArea() : new DataArea(entries);
            this.next = next;
        }

        public ListListletType Type
        {
            get { return this.IshType as ListListletType; }
        }

        public new ListLayout Layout
        {
            get { return base.Layout as ListLayout; }
        }

        public int Count
        {
            get { return this.count; }
        }

        public DataArea DataArea
        {
            get { return this.dataArea; }
        }

        public DataArea Entries
        {
            get { return this.dataArea; }
        }

        public IshItemName Next
        {
            get { return this.next; }
        }

        /// <summary>
        /// Counts the packed entry bytes alone, unlike the header item, which adds its header data
        /// area to count times entry size.
        /// </summary>
        public override int Length
        {
            get { return (int)this.dataArea.PackedData.Length; }
        }
    }
}
