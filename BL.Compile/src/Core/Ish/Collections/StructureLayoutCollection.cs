/*
 * Keeps a partition's composite and list layouts, indexed by the int Value of their type
 * descriptors, and presents them as one mixed StructureLayout collection, a composite-only view
 * and a list-only view. Composites go into one dictionary keyed by CompositeType.Value; each list
 * goes into a header dictionary keyed by HeaderType.Value and, when it has a ListletType, also
 * into a listlet dictionary under that value. Adding a layout stamps this collection's Partition
 * onto every one of its IshTypes, and rejects the layout if any of them already carries one.
 * Removing a layout clears that Partition again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BL.Compile.Core.Ish.Layouts;


namespace BL.Compile.Core.Ish.Collections
{
    /// <summary>
    /// The same object serves every view, so members declared once publicly (Clear, IsReadOnly) are
    /// shared by all of them, while Count, enumeration and composite Clear have explicit per-view
    /// versions.
    /// </summary>
    public class StructureLayoutCollection
      : ICollection<StructureLayout>,
        IStructureLayoutCollectionFind<StructureLayout, IshType>,
        ICollectionFind<StructureLayout>,
        ICollection<CompositeLayout>,
        IStructureLayoutCollectionFind<CompositeLayout, CompositeType>,
        ICollectionFind<CompositeLayout>,
        ICollection<ListLayout>,
        IStructureLayoutCollectionFind<ListLayout, ListHeaderType>,
        ICollectionFind<ListLayout>,
        IStructureLayoutCollectionFind<ListLayout, ListListletType>
    {
        /// <summary>
        /// Only the partition is supplied; the three indexes start empty.
        /// </summary>
        public StructureLayoutCollection(Partition partition)
        {
            if (partition == null)
            {
                throw new ArgumentNullException("partition");
            }
            this.partition = partition;
            this.compositeLayouts = new Dictionary<int, CompositeLayout>();
            this.headerListLayouts = new Dictionary<int, ListLayout>();
            this.listletListLayouts = new Dictionary<int, ListLayout>();
        }

        /// <summary>
        /// Assigned to the Partition of each IshType of every added layout, which marks those types
        /// as owned and blocks adding them elsewhere.
        /// </summary>
        private Partition partition;

        /// <summary>
        /// Keys are CompositeType.Value; Add refuses a second layout with the same key.
        /// </summary>
        private Dictionary<int, CompositeLayout> compositeLayouts;

        /// <summary>
        /// Holds every list layout exactly once, so counts, enumeration and predicate searches over
        /// lists read only this map.
        /// </summary>
        private Dictionary<int, ListLayout> headerListLayouts;

        /// <summary>
        /// Holds only lists whose ListletType is non-null, and points at the same objects stored in
        /// headerListLayouts, so it serves lookups but is never enumerated.
        /// </summary>
        private Dictionary<int, ListLayout> listletListLayouts;

        /// <summary>
        /// Both properties return this, typed as the per-kind interface, so calls through them
        /// reach the explicit or kind-specific members below.
        /// </summary>
        public ICollection<CompositeLayout> Composites
        {
            get
            {
                return this;
            }
        }

        public ICollection<ListLayout> Lists
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Routes by runtime type; any StructureLayout that is neither composite nor list raises
        /// InvalidCastException.
        /// </summary>
        public void Add(StructureLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }
            else if (layout is CompositeLayout)
            {
                // The as-cast gives the static type CompositeLayout, so overload resolution picks
                // Add(CompositeLayout) here and Add(ListLayout) below instead of recursing.
                this.Add(layout as CompositeLayout);
            }
            else if (layout is ListLayout)
            {
                this.Add(layout as ListLayout);
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Empties all three indexes, including when reached through Lists, which has no Clear of
        /// its own. The Partition already set on the layouts' IshTypes is left as it is.
        /// </summary>
        public void Clear()
        {
            this.compositeLayouts.Clear();
            this.headerListLayouts.Clear();
            this.listletListLayouts.Clear();
        }

        /// <summary>
        /// The composite view's Clear detaches each composite type from the partition before
        /// dropping the composites, and leaves the list indexes untouched.
        /// </summary>
        void ICollection<CompositeLayout>.Clear()
        {
            foreach (var layout in this.compositeLayouts.Values)
            {
                foreach (var ishType in layout.IshTypes)
                {
                    ishType.Partition = null;
                }
            }
            this.compositeLayouts.Clear();
        }

        /// <summary>
        /// Composites are checked by key through their type; lists are checked by scanning the
        /// header map's values with the layout's equality, not by key.
        /// </summary>
        public bool Contains(StructureLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }
            else if (layout is CompositeLayout)
            {
                return this.compositeLayouts.ContainsValue(layout as CompositeLayout);
            }
            else if (layout is ListLayout)
            {
                return this.headerListLayouts.ContainsValue(layout as ListLayout);
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        public void CopyTo(StructureLayout[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Lists are counted once via the header map; for example, one composite plus one list with
        /// a listlet makes three dictionary entries but a Count of 2.
        /// </summary>
        public int Count
        {
            get
            {
                return this.compositeLayouts.Count + this.headerListLayouts.Count;
            }
        }

        int ICollection<CompositeLayout>.Count
        {
            get
            {
                return this.compositeLayouts.Count;
            }
        }

        int ICollection<ListLayout>.Count
        {
            get
            {
                return this.headerListLayouts.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dispatches to the kind-specific Remove, which clears Partition on the layout's types
        /// when the entry is found.
        /// </summary>
        public bool Remove(StructureLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }
            else if (layout is CompositeLayout)
            {
                return this.Remove(layout as CompositeLayout);
            }
            else if (layout is ListLayout)
            {
                return this.Remove(layout as ListLayout);
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// A lazy iterator yielding composites first, then lists. Changing the dictionaries while
        /// it is being consumed makes the dictionary enumerator throw.
        /// </summary>
        public IEnumerator<StructureLayout> GetEnumerator()
        {
            foreach (var item in this.compositeLayouts.Values)
            {
                yield return item;
            }

            // Only the header map is walked, so a list with a listlet is not yielded twice.
            foreach (var item in this.headerListLayouts.Values)
            {
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The three maps are probed in a fixed order: composite, header, listlet. Add checks
        /// duplicates only within each map, so the same value can exist in more than one, and the
        /// first hit wins.
        /// </summary>
        public StructureLayout Find(int type)
        {
            CompositeLayout layout1;
            if (this.compositeLayouts.TryGetValue(type, out layout1))
            {
                return layout1;
            }

            ListLayout layout2;
            if (this.headerListLayouts.TryGetValue(type, out layout2))
            {
                return layout2;
            }

            // A value that is only a listlet key still resolves, to the list that owns that
            // listlet.
            if (this.listletListLayouts.TryGetValue(type, out layout2))
            {
                return layout2;
            }

            return null;
        }

        /// <summary>
        /// Same probe order as Find(int), also reporting which descriptor matched: the composite
        /// type, the header type or the listlet type. Both results are null on a miss.
        /// </summary>
        public StructureLayout Find(int type, out IshType ishType)
        {
            CompositeLayout layout1;
            if (this.compositeLayouts.TryGetValue(type, out layout1))
            {
                ishType = layout1.CompositeType;
                return layout1;
            }

            ListLayout layout2;
            if (this.headerListLayouts.TryGetValue(type, out layout2))
            {
                ishType = layout2.HeaderType;
                return layout2;
            }

            if (this.listletListLayouts.TryGetValue(type, out layout2))
            {
                ishType = layout2.ListletType;
                return layout2;
            }

            ishType = null;
            return null;
        }

        /// <summary>
        /// Chooses the map by the runtime type of the descriptor, so a header value is never
        /// matched against composite or listlet keys.
        /// </summary>
        public StructureLayout Find(IshType ishType)
        {
            CompositeLayout layout1;
            if (ishType is CompositeType)
            {
                if (this.compositeLayouts.TryGetValue(ishType.Value, out layout1))
                {
                    return layout1;
                }
                else
                {
                    return null;
                }
            }

            ListLayout layout2;
            if (ishType is ListHeaderType)
            {
                return this.headerListLayouts.TryGetValue(ishType.Value, out layout2) ? layout2 : null;
            }

            ListLayout layout3;
            if (ishType is ListListletType)
            {
                return this.listletListLayouts.TryGetValue(ishType.Value, out layout3) ? layout3 : null;
            }

            // Reached by any other IshType subclass, and also by null, because every is test above
            // is false for null.
            throw new InvalidCastException();
        }

        /// <summary>
        /// Checks the value against all three maps without regard to the descriptor's own kind, so
        /// a header type is reported present when only a composite uses its value.
        /// </summary>
        public bool Contains(IshType ishType)
        {
            if (ishType == null)
            {
                throw new ArgumentNullException("ishType");
            }
            return this.compositeLayouts.ContainsKey(ishType.Value)
                || this.headerListLayouts.ContainsKey(ishType.Value)
                || this.listletListLayouts.ContainsKey(ishType.Value);
        }

        /// <summary>
        /// Returns the first match, trying composites before lists; the order within each map is
        /// the dictionary's and is not specified. Returns null when nothing matches.
        /// </summary>
        public StructureLayout Find(Predicate<StructureLayout> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            foreach (var layout in this.compositeLayouts.Values)
            {
                if (match(layout))
                {
                    return layout;
                }
            }

            foreach (var layout in this.headerListLayouts.Values)
            {
                if (match(layout))
                {
                    return layout;
                }
            }

            return null;
        }

        public ICollection<StructureLayout> FindAll(Predicate<StructureLayout> match)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Every check runs before anything is changed, so a rejected layout leaves no type stamped
        /// and no entry added.
        /// </summary>
        public void Add(CompositeLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }

            // Duplicates are detected by key, so a different layout object with an equal
            // CompositeType.Value is rejected as well.
            if (this.compositeLayouts.ContainsKey(layout.CompositeType.Value))
            {
                throw new ArgumentException("layout");
            }

            // A type that already has a Partition belongs to a partition, possibly this one, and
            // makes the whole layout invalid.
            foreach (var ishType in layout.IshTypes)
            {
                if (ishType.Partition != null)
                {
                    throw new ArgumentException("layout");
                }
            }

            // Stamping runs in a second pass so that it happens only after the loop above has
            // accepted all types.
            foreach (var ishType in layout.IshTypes)
            {
                ishType.Partition = this.partition;
            }

            this.compositeLayouts.Add(layout.CompositeType.Value, layout);
        }

        public bool Contains(CompositeLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }
            return this.compositeLayouts.ContainsKey(layout.CompositeType.Value);
        }

        public void CopyTo(CompositeLayout[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Matches by key rather than by reference: the stored entry with the same
        /// CompositeType.Value is removed, and Partition is cleared on the types of the layout
        /// passed in.
        /// </summary>
        public bool Remove(CompositeLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }

            // On a miss nothing is detached, so the types of a layout that was never added keep
            // their Partition.
            if (!this.compositeLayouts.Remove(layout.CompositeType.Value))
            {
                return false;
            }

            foreach (var ishType in layout.IshTypes)
            {
                ishType.Partition = null;
            }
            return true;
        }

        /// <summary>
        /// Composite view enumeration, used by foreach over Composites.
        /// </summary>
        IEnumerator<CompositeLayout> IEnumerable<CompositeLayout>.GetEnumerator()
        {
            foreach (var item in this.compositeLayouts.Values)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Looks up the composite map only; a header or listlet value returns null here even when
        /// the mixed Find(int) would find it.
        /// </summary>
        CompositeLayout IStructureLayoutCollectionFind<CompositeLayout, CompositeType>.Find(int type)
        {
            CompositeLayout layout;
            if (this.compositeLayouts.TryGetValue(type, out layout))
            {
                return layout;
            }
            return null;
        }

        public CompositeLayout Find(CompositeType ishType)
        {
            if (ishType == null)
            {
                throw new ArgumentNullException("ishType");
            }

            CompositeLayout layout;
            if (this.compositeLayouts.TryGetValue(ishType.Value, out layout))
            {
                return layout;
            }
            return null;
        }

        public CompositeLayout Find(Predicate<CompositeLayout> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            foreach (var layout in this.compositeLayouts.Values)
            {
                if (match(layout))
                {
                    return layout;
                }
            }

            return null;
        }

        public ICollection<CompositeLayout> FindAll(Predicate<CompositeLayout> match)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// As with composites, validation of both keys and of the Partition of every type finishes
        /// before any state changes.
        /// </summary>
        public void Add(ListLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }

            // The listlet key is checked only when the list has one; a null ListletType means the
            // list lives only in the header map.
            if (this.headerListLayouts.ContainsKey(layout.HeaderType.Value)
                || (layout.ListletType != null && this.listletListLayouts.ContainsKey(layout.ListletType.Value)))
            {
                throw new ArgumentException("layout");
            }

            foreach (var ishType in layout.IshTypes)
            {
                if (ishType.Partition != null)
                {
                    throw new ArgumentException("layout");
                }
            }

            foreach (var ishType in layout.IshTypes)
            {
                ishType.Partition = this.partition;
            }

            // Added to the header map first, then to the listlet map; the check above ensures the
            // second Add cannot fail on a duplicate key.
            this.headerListLayouts.Add(layout.HeaderType.Value, layout);
            if (layout.ListletType != null)
            {
                this.listletListLayouts.Add(layout.ListletType.Value, layout);
            }
        }

        public bool Contains(ListLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }
            return this.headerListLayouts.ContainsKey(layout.HeaderType.Value);
        }

        public void CopyTo(ListLayout[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The header key decides whether the layout is present; on a miss the listlet map and the
        /// Partition of its types are not touched.
        /// </summary>
        public bool Remove(ListLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }

            if (!this.headerListLayouts.Remove(layout.HeaderType.Value))
            {
                return false;
            }

            // The listlet entry is dropped under the passed layout's listlet value, keeping the
            // two list maps in step with each other.
            if (layout.ListletType != null)
            {
                this.listletListLayouts.Remove(layout.ListletType.Value);
            }

            foreach (var ishType in layout.IshTypes)
            {
                ishType.Partition = null;
            }
            return true;
        }

        /// <summary>
        /// List view enumeration reads the header map, so each list appears once whether or not it
        /// has a listlet.
        /// </summary>
        IEnumerator<ListLayout> IEnumerable<ListLayout>.GetEnumerator()
        {
            foreach (var item in this.headerListLayouts.Values)
            {
                yield return item;
            }
        }

        ListLayout IStructureLayoutCollectionFind<ListLayout, ListHeaderType>.Find(int type)
        {
            ListLayout layout;
            if (this.headerListLayouts.TryGetValue(type, out layout))
            {
                return layout;
            }
            return null;
        }

        public ListLayout Find(ListHeaderType ishType)
        {
            if (ishType == null)
            {
                throw new ArgumentNullException("ishType");
            }

            ListLayout layout;
            if (this.headerListLayouts.TryGetValue(ishType.Value, out layout))
            {
                return layout;
            }
            return null;
        }

        ListLayout IStructureLayoutCollectionFind<ListLayout, ListListletType>.Find(int type)
        {
            ListLayout layout;
            // Besides the key hit, the stored layout's current ListletType.Value must equal the
            // requested value before the layout is returned.
            if (this.listletListLayouts.TryGetValue(type, out layout) && layout.ListletType.Value == type)
            {
                return layout;
            }
            return null;
        }

        public ListLayout Find(ListListletType ishType)
        {
            if (ishType == null)
            {
                throw new ArgumentNullException("ishType");
            }

            ListLayout layout;
            if (this.listletListLayouts.TryGetValue(ishType.Value, out layout))
            {
                return layout;
            }
            return null;
        }

        /// <summary>
        /// First match in the header map, or null; the order between lists follows the dictionary.
        /// </summary>
        public ListLayout Find(Predicate<ListLayout> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            foreach (var layout in this.headerListLayouts.Values)
            {
                if (match(layout))
                {
                    return layout;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new List on each call, empty when nothing matches, so callers may change it
        /// without affecting this collection.
        /// </summary>
        public ICollection<ListLayout> FindAll(Predicate<ListLayout> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            var layouts = new List<ListLayout>();
            foreach (var layout in this.headerListLayouts.Values)
            {
                if (match(layout))
                {
                    layouts.Add(layout);
                }
            }
            return layouts;
        }
    }
}
