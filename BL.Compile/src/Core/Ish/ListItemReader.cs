namespace BL.Compile.Core.Ish
{
    using System;
    using System.Collections.Generic;
    using BL.Compile.Core.Ish.Collections;
    using BL.Compile.Core.Ish.Exceptions;
    using BL.Compile.Interface;

    /// <summary>
    /// Assembles the lists of a partition: for each list header, the header followed by the listlets
    /// reached through the chain of next-listlet names.
    /// </summary>
    internal class ListItemReader : IDisposable
    {
        private IEnumerator<ListHeaderItem> headers;
        private IshItemCollection items;
        private ListItemCollection list;

        public ListItemReader(IshItemCollection items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            this.items = items;
            // The collection copies to no array: take the headers one by one.
            List<ListHeaderItem> headerList = new List<ListHeaderItem>();
            foreach (ListHeaderItem header in items.ListHeaders)
            {
                headerList.Add(header);
            }
            this.headers = headerList.GetEnumerator();
        }

        /// <summary>
        /// Gets the list last read.
        /// </summary>
        public ListItemCollection List
        {
            get { return this.list; }
        }

        public bool Read()
        {
            this.list = null;
            if (!this.headers.MoveNext())
            {
                return false;
            }
            ListHeaderItem header = this.headers.Current;
            this.list = new ListItemCollection();
            this.list.Add(header);

            IshItemName next = header.Next;
            while (next != IshItemName.Null && next.Type != 0)
            {
                ListListletItem listlet = this.items.ListListletFinder.Find(next);
                if (listlet == null || this.list.Contains(listlet))
                {
                    throw new PackUnpackException("Listlet " + next + " of list " + header.Name + " is missing");
                }
                this.list.Add(listlet);
                next = listlet.Next;
            }
            return true;
        }

        public void Dispose()
        {
            this.headers.Dispose();
        }
    }
}
