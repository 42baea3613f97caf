/*
 * Holds assembled lists whose first item is the header, and answers queries by reading each
 * header's type and Id. Every member that reads Header expects a non-empty list that starts with a
 * header. An empty list, or one starting with another item, makes Header null and the access
 * throws NullReferenceException.
 */
namespace BL.Compile.Core.Ish.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The lists of a partition, each assembled from its header and listlets.
    /// </summary>
    public class ListItemCollectionCollection : Collection<ListItemCollection>, IListItemCollectionCollectionFind
    {
        public IEnumerable<ListItemCollection> SingleInstanceLists
        {
            get
            {
                foreach (ListItemCollection list in this)
                {
                    // Reads the header's IshType, while the grouping and Find members use
                    // Header.Type.Value.
                    if (list.Header.IshType.IsSingleInstance)
                    {
                        yield return list;
                    }
                }
            }
        }

        public IEnumerable<IList<ListItemCollection>> MultiInstanceLists
        {
            get
            {
                // Unlike SingleInstanceLists, computed eagerly on each get and returned as a fresh
                // array of groups.
                Dictionary<int, List<ListItemCollection>> byType = new Dictionary<int, List<ListItemCollection>>();
                // Groups follow the order in which each type first appears. Example:
                // multi-instance lists of types 5, 7, 5 give [[5a, 5b], [7a]], keeping list order
                // within a group.
                List<List<ListItemCollection>> ordered = new List<List<ListItemCollection>>();
                foreach (ListItemCollection list in this)
                {
                    if (list.Header.IshType.IsSingleInstance)
                    {
                        continue;
                    }
                    List<ListItemCollection> lists;
                    if (!byType.TryGetValue(list.Header.Type.Value, out lists))
                    {
                        lists = new List<ListItemCollection>();
                        byType.Add(list.Header.Type.Value, lists);
                        ordered.Add(lists);
                    }
                    lists.Add(list);
                }
                return ordered.ToArray();
            }
        }

        public ListItemCollection Find(ListHeaderType ishType, int id)
        {
            // Returns the first list whose header matches both type value and Id, or null.
            return this.Find(l => l.Header.Type.Value == ishType.Value && l.Header.Id == id);
        }

        public ListItemCollectionCollection Find(ListHeaderType ishType)
        {
            // Returns a new, possibly empty, collection rather than null.
            ListItemCollectionCollection result = new ListItemCollectionCollection();
            foreach (ListItemCollection list in this)
            {
                if (list.Header.Type.Value == ishType.Value)
                {
                    result.Add(list);
                }
            }
            return result;
        }

        public ListItemCollection Find(Predicate<ListItemCollection> match)
        {
            foreach (ListItemCollection list in this)
            {
                if (match(list))
                {
                    return list;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new list, empty when nothing matches.
        /// </summary>
        public ICollection<ListItemCollection> FindAll(Predicate<ListItemCollection> match)
        {
            List<ListItemCollection> result = new List<ListItemCollection>();
            foreach (ListItemCollection list in this)
            {
                if (match(list))
                {
                    result.Add(list);
                }
            }
            return result;
        }
    }
}
