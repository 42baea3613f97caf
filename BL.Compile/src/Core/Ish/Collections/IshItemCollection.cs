/*
 * Stores the ISH items of one partition by kind. Composites and list headers go either to a
 * dictionary holding one item per type or to per-type lists holding many; listlets always go to
 * per-type lists. Add, Contains and Remove for IshItem check the item's runtime subclass and
 * forward to the typed overload. Find by name or by predicate tries composites, then list headers,
 * then listlets. The view and Finder properties return this same object cast to one interface.
 * Assembled lists live separately in ListItems, which is set from outside and only read through
 * the list passthrough properties.
 */
namespace BL.Compile.Core.Ish.Collections {
	using System.Collections;
	using System.Collections.Generic;
	using BL.Compile.Core.Ish.Collections.ListItems;
	using BL.Compile.Core.Metadata;
	using BL.Compile.Interface;

	/// <summary>
	/// Implements ICollection and IIshItemCollectionFind for IshItem and for each of the three
	/// kinds. Members whose signatures clash across interfaces (Clear, Count, GetEnumerator, the
	/// int and name Find) are public for IshItem and explicit for the kinds. The kind-level
	/// versions are therefore reached only through the view properties or a cast.
	/// </summary>
	public class IshItemCollection : ICollection<IshItem>, IIshItemCollectionFind<IshItem, IshType>, ICollection<CompositeItem>, IIshItemCollectionFind<CompositeItem, CompositeType>, ICollection<ListHeaderItem>, IIshItemCollectionFind<ListHeaderItem, ListHeaderType>, ICollection<ListListletItem>, IIshItemCollectionFind<ListListletItem, ListListletType> {
		/// <summary>
		/// Single-instance composites keyed by item.Name.Type, so there is at most one item per
		/// type.
		/// </summary>
		private Dictionary<int, CompositeItem> siComposites;
		/// <summary>
		/// Multi-instance composites grouped by item.Name.Type. A list is created on the first Add
		/// of its type and stays in place when Remove empties it.
		/// </summary>
		private Dictionary<int, List<CompositeItem>> miComposites;
		private Dictionary<int, ListHeaderItem> siListHeaders;
		private Dictionary<int, List<ListHeaderItem>> miListHeaders;
		/// <summary>
		/// Listlets have no single-instance store: every listlet goes to a per-type list keyed by
		/// item.Name.Type.
		/// </summary>
		private Dictionary<int, List<ListListletItem>> miListListlets;
		/// <summary>
		/// Assembled lists, null until ListItems is set; Add, Remove and Clear leave them
		/// untouched.
		/// </summary>
		private ListItemCollectionCollection listItems;
		/// <summary>
		/// Owning partition; the constructor rejects null.
		/// </summary>
		private Partition parent;

		#region Constructors
		public IshItemCollection(Partition parent) {
			if (parent == null) {
				throw new System.ArgumentNullException("parent");
			}

			this.siComposites = new Dictionary<int, CompositeItem>();
			this.miComposites = new Dictionary<int, List<CompositeItem>>();
			this.siListHeaders = new Dictionary<int, ListHeaderItem>();
			this.miListHeaders = new Dictionary<int, List<ListHeaderItem>>();
			this.miListListlets = new Dictionary<int, List<ListListletItem>>();
			this.parent = parent;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The list passthrough properties read this field each time they are enumerated, so an
		/// assignment is seen by enumerations started after it.
		/// </summary>
		internal ListItemCollectionCollection ListItems {
			get {
				return this.listItems;
			}
			set {
				this.listItems = value;
			}
		}

		/// <summary>
		/// Typed as the composite collection, Count, Clear and enumeration cover composites only,
		/// not every item.
		/// </summary>
		public ICollection<CompositeItem> Composites {
			get {
				return this;
			}
		}

		/// <summary>
		/// Yields lazily from the dictionary, so adding or removing single-instance composites
		/// mid-enumeration makes the dictionary enumerator throw.
		/// </summary>
		public IEnumerable<CompositeItem> SingleInstanceComposites {
			get {
				foreach (var single in siComposites.Values) {
					yield return single;
				}
			}
		}

		/// <summary>
		/// Each yielded list is the stored list itself, so changes made through IList alter this
		/// collection.
		/// </summary>
		public IEnumerable<IList<CompositeItem>> MultiInstanceComposites {
			get {
				foreach (var multi in miComposites.Values) {
					yield return multi;
				}
			}
		}

		/// <summary>
		/// Yields nothing when ListItems is null instead of throwing.
		/// </summary>
		public IEnumerable<ListItemCollection> SingleInstanceLists {
			get {
				if (this.listItems != null) {
					foreach (var single in this.listItems.SingleInstanceLists) {
						yield return single;
					}
				}
			}
		}

		public IEnumerable<IList<ListItemCollection>> MultiInstanceLists {
			get {
				if (this.listItems != null) {
					foreach (var multi in this.listItems.MultiInstanceLists) {
						yield return multi;
					}
				}
			}
		}

		public ICollection<ListHeaderItem> ListHeaders {
			get {
				return this;
			}
		}

		public ICollection<ListListletItem> ListListlets {
			get {
				return this;
			}
		}

		/// <summary>
		/// The Finder properties expose the kind-specific explicit members, such as
		/// Find(IshItemName) returning CompositeItem rather than IshItem.
		/// </summary>
		public IIshItemCollectionFind<CompositeItem, CompositeType> CompositeFinder {
			get {
				return this;
			}
		}

		public IIshItemCollectionFind<ListHeaderItem, ListHeaderType> ListHeaderFinder {
			get {
				return this;
			}
		}

		public IIshItemCollectionFind<ListListletItem, ListListletType> ListListletFinder {
			get {
				return this;
			}
		}
		#endregion

		#region IIshItemCollectionBase implementation

		#region ICollection implementation
		/// <summary>
		/// An item of none of the three kinds raises InvalidCastException. A duplicate
		/// single-instance type raises from the typed Add.
		/// </summary>
		public void Add(IshItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			if (item is CompositeItem) {
				this.Add(item as CompositeItem);
			} else if (item is ListHeaderItem) {
				this.Add(item as ListHeaderItem);
			} else if (item is ListListletItem) {
				this.Add(item as ListListletItem);
			} else {
				throw new System.InvalidCastException();
			}
		}

		/// <summary>
		/// Empties all five stores but leaves ListItems as it is.
		/// </summary>
		public void Clear() {
			this.siComposites.Clear();
			this.miComposites.Clear();
			this.siListHeaders.Clear();
			this.miListHeaders.Clear();
			this.miListListlets.Clear();
		}

		public bool Contains(IshItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			if (item is CompositeItem) {
				return this.Contains(item as CompositeItem);
			} else if (item is ListHeaderItem) {
				return this.Contains(item as ListHeaderItem);
			} else if (item is ListListletItem) {
				return this.Contains(item as ListListletItem);
			}

			throw new System.InvalidCastException();
		}

		/// <summary>
		/// Not supported for any kind; copy by enumerating instead.
		/// </summary>
		public void CopyTo(IshItem[] array, int arrayIndex) {
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Total over every kind. Example: 2 single composites, composite lists of 3 and 1, no
		/// headers and one listlet list of 4 give 2 + 4 + 0 + 0 + 4 = 10.
		/// </summary>
		public int Count {
			get {
				return this.siComposites.Count + CountItems(this.miComposites) + this.siListHeaders.Count + CountItems(this.miListHeaders) + CountItems(this.miListListlets);
			}
		}

		/// <summary>
		/// Sums list lengths, so lists emptied by Remove add zero.
		/// </summary>
		private static int CountItems<T>(Dictionary<int, List<T>> lists) {
			int count = 0;
			foreach (var list in lists.Values) {
				count += list.Count;
			}
			return count;
		}
		
		public bool IsReadOnly {
			get {
				return false;
			}
		}

		public bool Remove(IshItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			if (item is CompositeItem) {
				return this.Remove(item as CompositeItem);
			} else if (item is ListHeaderItem) {
				return this.Remove(item as ListHeaderItem);
			} else if (item is ListListletItem) {
				return this.Remove(item as ListListletItem);
			}

			throw new System.InvalidCastException();
		}
		#endregion

		#region IEnumerator implementation
		/// <summary>
		/// Kinds come in this order: single composites, multi composites, single headers, multi
		/// headers, listlets. Find by predicate visits them in the same order.
		/// </summary>
		public IEnumerator<IshItem> GetEnumerator() {
			foreach (var item01 in this.siComposites.Values) {
				yield return item01;
			}

			foreach (var item01 in this.miComposites.Values) {
				foreach (var item02 in item01) {
					yield return item02;
				}
			}

			foreach (var item01 in this.siListHeaders.Values) {
				yield return item01;
			}

			foreach (var item01 in this.miListHeaders.Values) {
				foreach (var item02 in item01) {
					yield return item02;
				}
			}

			foreach (var item01 in this.miListListlets.Values) {
				foreach (var item02 in item01) {
					yield return item02;
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
		#endregion

		#endregion

		#region ICollectionComposite implementation
		/// <summary>
		/// A single-instance item is keyed by Name.Type, so a second item of that type makes
		/// Dictionary.Add throw ArgumentException. Multi-instance items are appended, and the same
		/// item can be added twice.
		/// </summary>
		public void Add(CompositeItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			if (item.Type.IsSingleInstance) {
				this.siComposites.Add(item.Name.Type, item);
			} else {
				List<CompositeItem> list;
				if (!this.miComposites.TryGetValue(item.Name.Type, out list)) {
					list = new List<CompositeItem>();
					this.miComposites.Add(item.Name.Type, list);
				}
				list.Add(item);
			}
		}

		public bool Contains(CompositeItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			// For a single-instance type only the key is tested, so any item of that type counts
			// as contained, not just this object.
			if (item.Type.IsSingleInstance) {
				return this.siComposites.ContainsKey(item.Name.Type);
			}

			List<CompositeItem> list;
			if (!this.miComposites.TryGetValue(item.Name.Type, out list)) {
				return false;
			}

			// List.Contains compares with the item's Equals.
			return list.Contains(item);
		}

		public void CopyTo(CompositeItem[] array, int arrayIndex) {
			throw new System.NotSupportedException();
		}

		public bool Remove(CompositeItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			// Removes whatever item holds this type, even an object other than the one passed.
			if (item.Type.IsSingleInstance) {
				return this.siComposites.Remove(item.Name.Type);
			}

			List<CompositeItem> list;
			if (!this.miComposites.TryGetValue(item.Name.Type, out list)) {
				return false;
			}

			// Removes only the first equal occurrence; an emptied list stays in the dictionary.
			return list.Remove(item);
		}

		/// <summary>
		/// Clears composites only; headers and listlets stay.
		/// </summary>
		void ICollection<CompositeItem>.Clear() {
			this.siComposites.Clear();
			this.miComposites.Clear();
		}

		int ICollection<CompositeItem>.Count {
			get {
				return this.siComposites.Count + CountItems(this.miComposites);
			}
		}

		IEnumerator<CompositeItem> IEnumerable<CompositeItem>.GetEnumerator() {
			foreach (var item01 in this.siComposites.Values) {
				yield return item01;
			}

			foreach (var item01 in this.miComposites.Values) {
				foreach (var item02 in item01) {
					yield return item02;
				}
			}
		}
		#endregion

		#region ICollectionListHeader implementation
		/// <summary>
		/// Same rules as the composite Add: keyed by Name.Type for single-instance types, appended
		/// per type otherwise.
		/// </summary>
		public void Add(ListHeaderItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			if (item.Type.IsSingleInstance) {
				this.siListHeaders.Add(item.Name.Type, item);
			} else {
				List<ListHeaderItem> list;
				if (!this.miListHeaders.TryGetValue(item.Name.Type, out list)) {
					list = new List<ListHeaderItem>();
					this.miListHeaders.Add(item.Name.Type, list);
				}
				list.Add(item);
			}
		}

		public bool Contains(ListHeaderItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			// As for composites, the key alone decides, whatever object is passed.
			if (item.Type.IsSingleInstance) {
				return this.siListHeaders.ContainsKey(item.Name.Type);
			}

			List<ListHeaderItem> list;
			if (!this.miListHeaders.TryGetValue(item.Name.Type, out list)) {
				return false;
			}

			return list.Contains(item);
		}

		public void CopyTo(ListHeaderItem[] array, int arrayIndex) {
			throw new System.NotSupportedException();
		}

		public bool Remove(ListHeaderItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			// Removes the item stored under this type even if it is a different object.
			if (item.Type.IsSingleInstance) {
				return this.siListHeaders.Remove(item.Name.Type);
			}

			List<ListHeaderItem> list;
			if (!this.miListHeaders.TryGetValue(item.Name.Type, out list)) {
				return false;
			}

			return list.Remove(item);
		}

		void ICollection<ListHeaderItem>.Clear() {
			this.siListHeaders.Clear();
			this.miListHeaders.Clear();
		}

		int ICollection<ListHeaderItem>.Count {
			get {
				return this.siListHeaders.Count + CountItems(this.miListHeaders);
			}
		}

		IEnumerator<ListHeaderItem> IEnumerable<ListHeaderItem>.GetEnumerator() {
			foreach (var item01 in this.siListHeaders.Values) {
				yield return item01;
			}

			foreach (var item01 in this.miListHeaders.Values) {
				foreach (var item02 in item01) {
					yield return item02;
				}
			}
		}
		#endregion

		#region ICollectionListListlet implementation

		/// <summary>
		/// Always appended to its type's list with no uniqueness check, so duplicates are kept.
		/// </summary>
		public void Add(ListListletItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			List<ListListletItem> list;
			if (!this.miListListlets.TryGetValue(item.Name.Type, out list)) {
				list = new List<ListListletItem>();
				this.miListListlets.Add(item.Name.Type, list);
			}

			list.Add(item);
		}

		public bool Contains(ListListletItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			List<ListListletItem> list;
			if (!this.miListListlets.TryGetValue(item.Name.Type, out list)) {
				return false;
			}

			return list.Contains(item);
		}

		public void CopyTo(ListListletItem[] array, int arrayIndex) {
			throw new System.NotSupportedException();
		}

		public bool Remove(ListListletItem item) {
			if (item == null) {
				throw new System.ArgumentNullException("item");
			}

			List<ListListletItem> list;
			if (!this.miListListlets.TryGetValue(item.Name.Type, out list)) {
				return false;
			}

			return list.Remove(item);
		}

		/// <summary>
		/// Clears listlets only.
		/// </summary>
		void ICollection<ListListletItem>.Clear() {
			this.miListListlets.Clear();
		}

		int ICollection<ListListletItem>.Count {
			get {
				return CountItems(this.miListListlets);
			}
		}

		IEnumerator<ListListletItem> IEnumerable<ListListletItem>.GetEnumerator() {
			foreach (var list in this.miListListlets.Values) {
				foreach (var item in list) {
					yield return item;
				}
			}
		}
		#endregion

		#region IIshItemCollectionFind implementation

		#region IIshItemCollectionFind<IshItem, IshType> implementation

		public IshItem Find(int type, int id) {
			return this.Find(new IshItemName(type, id));
		}

		/// <summary>
		/// Returns the first hit in kind order, so a name present in two kinds resolves to the
		/// earlier kind.
		/// </summary>
		public IshItem Find(IshItemName name) {
			IshItem item = (this as IIshItemCollectionFind<CompositeItem, CompositeType>).Find(name);
			if (item != null) {
				return item;
			}

			item = (this as IIshItemCollectionFind<ListHeaderItem, ListHeaderType>).Find(name);
			if (item != null) {
				return item;
			}

			item = (this as IIshItemCollectionFind<ListListletItem, ListListletType>).Find(name);
			if (item != null) {
				return item;
			}

			return null;
		}

		/// <summary>
		/// Dispatches on the type's subclass. An unknown subclass returns null here, whereas Add
		/// throws for an unknown item.
		/// </summary>
		public IshItem Find(IshType ishType, int id) {
			if (ishType is CompositeType) {
				return (this as IIshItemCollectionFind<CompositeItem, CompositeType>).Find(ishType as CompositeType, id);
			} else if (ishType is ListHeaderType) {
				return (this as IIshItemCollectionFind<ListHeaderItem, ListHeaderType>).Find(ishType as ListHeaderType, id);
			} else if (ishType is ListListletType) {
				return (this as IIshItemCollectionFind<ListListletItem, ListListletType>).Find(ishType as ListListletType, id);
			}

			return null;
		}

		/// <summary>
		/// Throws NotSupportedException; the kind-specific FindAll overloads do the work instead.
		/// </summary>
		public ICollection<IshItem> FindAll(IshType ishType) {
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Visits composites, then headers, then listlets, and stops at the first match.
		/// </summary>
		public IshItem Find(System.Predicate<IshItem> match) {
			if (match == null) {
				throw new System.ArgumentNullException("match");
			}

			foreach (var item in this as ICollection<CompositeItem>) {
				if (match(item)) {
					return item;
				}
			}

			foreach (var item in this as ICollection<ListHeaderItem>) {
				if (match(item)) {
					return item;
				}
			}

			foreach (var item in this as ICollection<ListListletItem>) {
				if (match(item)) {
					return item;
				}
			}

			return null;
		}

		public ICollection<IshItem> FindAll(System.Predicate<IshItem> match) {
			throw new System.NotSupportedException();
		}
		#endregion

		#region IIshItemCollectionFind<CompositeItem, CompositeType> implementation

		CompositeItem IIshItemCollectionFind<CompositeItem, CompositeType>.Find(int type, int id) {
			IshItemName itemName = new IshItemName(type, id);
			return (this as IIshItemCollectionFind<CompositeItem, CompositeType>).Find(itemName);
		}

		/// <summary>
		/// Searches the multi-instance list of name.Type first, matching Id. Only then does it try
		/// the single-instance dictionary, keyed here by the explicit int conversion of name.
		/// </summary>
		CompositeItem IIshItemCollectionFind<CompositeItem, CompositeType>.Find(IshItemName name) {
			List<CompositeItem> list;
			if (this.miComposites.TryGetValue(name.Type, out list)) {
				foreach (var item in list) {
					if (item.Id == name.Id) {
						return item;
					}
				}
			}

			CompositeItem value;
			if (this.siComposites.TryGetValue((int)name, out value)) {
				return value;
			}

			return null;
		}

		public CompositeItem Find(CompositeType ishType, int id) {
			if (ishType == null) {
				throw new System.ArgumentNullException("ishType");
			}

			CompositeItem result = null;
			// For a single-instance type the id is ignored and the lookup uses ishType.Value
			// alone.
			if (ishType.IsSingleInstance) {
				this.siComposites.TryGetValue(ishType.Value, out result);
			} else {
				List<CompositeItem> collection;
				if (this.miComposites.TryGetValue(ishType.Value, out collection)) {
					// The first item with the Id wins; later items with the same Id are never
					// reached.
					foreach (var item in collection) {
						if (item.Id == id) {
							result = item;
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns null, not an empty collection, when the type has no items.
		/// </summary>
		public ICollection<CompositeItem> FindAll(CompositeType ishType) {
			if (ishType == null) {
				throw new System.ArgumentNullException("ishType");
			}

			if (ishType.IsSingleInstance) {
				if (this.siComposites.ContainsKey(ishType.Value)) {
					// A new one-element array; as an ICollection it rejects Add and Remove.
					return new CompositeItem[] { this.siComposites[ishType.Value] };
				}
			} else {
				List<CompositeItem> collection;
				if (this.miComposites.TryGetValue(ishType.Value, out collection)) {
					// The stored list itself, so a caller's changes alter this collection.
					return collection;
				}
			}

			return null;
		}

		public CompositeItem Find(System.Predicate<CompositeItem> match) {
			if (match == null) {
				throw new System.ArgumentNullException("match");
			}

			foreach (var item in this as ICollection<CompositeItem>) {
				if (match(item)) {
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Always returns a new list, empty when nothing matches.
		/// </summary>
		public ICollection<CompositeItem> FindAll(System.Predicate<CompositeItem> match) {
			if (match == null) {
				throw new System.ArgumentNullException("match");
			}

			List<CompositeItem> collection = new List<CompositeItem>();
			foreach (var item in this as ICollection<CompositeItem>) {
				if (match(item)) {
					collection.Add(item);
				}
			}

			return collection;
		}
		#endregion

		#region IIshItemCollectionFind<ListHeaderItem, ListHeaderType> implementation

		ListHeaderItem IIshItemCollectionFind<ListHeaderItem, ListHeaderType>.Find(int type, int id) {
			IshItemName itemName = new IshItemName(type, id);
			return (this as IIshItemCollectionFind<ListHeaderItem, ListHeaderType>).Find(itemName);
		}

		ListHeaderItem IIshItemCollectionFind<ListHeaderItem, ListHeaderType>.Find(IshItemName name) {
			List<ListHeaderItem> list;
			if (this.miListHeaders.TryGetValue(name.Type, out list)) {
				foreach (var item in list) {
					if (item.Id == name.Id) {
						return item;
					}
				}
			}

			ListHeaderItem value;
			if (this.siListHeaders.TryGetValue((int)name, out value)) {
				return value;
			}

			return null;
		}

		public ListHeaderItem Find(ListHeaderType ishType, int id) {
			if (ishType == null) {
				throw new System.ArgumentNullException("ishType");
			}

			if (ishType.IsSingleInstance) {
				// Unlike the composite Find, the id takes part here: the key is the int conversion
				// of a name built from ishType.Value and id.
				IshItemName itemName = new IshItemName(ishType.Value, id);

				ListHeaderItem value;
				if (this.siListHeaders.TryGetValue((int)itemName, out value)) {
					return value;
				}
			} else {
				List<ListHeaderItem> list;
				if (this.miListHeaders.TryGetValue(ishType.Value, out list)) {
					foreach (var item in list) {
						if (item.Id == id) {
							return item;
						}
					}
				}
			}

			return null;
		}

		public ICollection<ListHeaderItem> FindAll(ListHeaderType ishType) {
			if (ishType == null) {
				throw new System.ArgumentNullException("ishType");
			}

			if (ishType.IsSingleInstance) {
				if (this.siListHeaders.ContainsKey(ishType.Value)) {
					return new ListHeaderItem[] { this.siListHeaders[ishType.Value] };
				}
			} else {
				List<ListHeaderItem> collection;
				if (this.miListHeaders.TryGetValue(ishType.Value, out collection)) {
					// The stored list itself, as for composites.
					return collection;
				}
			}

			return null;
		}

		public ListHeaderItem Find(System.Predicate<ListHeaderItem> match) {
			if (match == null) {
				throw new System.ArgumentNullException("match");
			}

			foreach (var item in this as ICollection<ListHeaderItem>) {
				if (match(item)) {
					return item;
				}
			}

			return null;
		}

		public ICollection<ListHeaderItem> FindAll(System.Predicate<ListHeaderItem> match) {
			if (match == null) {
				throw new System.ArgumentNullException("match");
			}

			List<ListHeaderItem> collection = new List<ListHeaderItem>();
			foreach (var item in this as ICollection<ListHeaderItem>) {
				if (match(item)) {
					collection.Add(item);
				}
			}

			return collection;
		}
		#endregion

		#region IIshItemCollectionFind<ListListletItem, ListListletType> implementation

		ListListletItem IIshItemCollectionFind<ListListletItem, ListListletType>.Find(int type, int id) {
			IshItemName itemName = new IshItemName(type, id);
			return (this as IIshItemCollectionFind<ListListletItem, ListListletType>).Find(itemName);
		}

		/// <summary>
		/// Searches only the per-type lists, since listlets have no single-instance store.
		/// </summary>
		ListListletItem IIshItemCollectionFind<ListListletItem, ListListletType>.Find(IshItemName name) {
			List<ListListletItem> list;
			if (this.miListListlets.TryGetValue(name.Type, out list)) {
				foreach (var item in list) {
					if (item.Id == name.Id) {
						return item;
					}
				}
			}

			return null;
		}

		public ListListletItem Find(ListListletType ishType, int id) {
			if (ishType == null) {
				throw new System.ArgumentNullException("ishType");
			}

			List<ListListletItem> list;
			if (this.miListListlets.TryGetValue(ishType.Value, out list)) {
				foreach (var item in list) {
					if (item.Id == id) {
						return item;
					}
				}
			}

			return null;
		}

		public ICollection<ListListletItem> FindAll(ListListletType ishType) {
			if (ishType == null) {
				throw new System.ArgumentNullException("ishType");
			}

			List<ListListletItem> list;
			if (this.miListListlets.TryGetValue(ishType.Value, out list)) {
				// Unlike the other kinds, returns a read-only wrapper over the stored list: the
				// caller can't change it but still sees later Adds.
				return list.AsReadOnly();
			}

			return null;
		}

		public ListListletItem Find(System.Predicate<ListListletItem> match) {
			if (match == null) {
				throw new System.ArgumentNullException("match");
			}

			foreach (var item in this as ICollection<ListListletItem>) {
				if (match(item)) {
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Always returns a new list, empty when nothing matches.
		/// </summary>
		public ICollection<ListListletItem> FindAll(System.Predicate<ListListletItem> match) {
			if (match == null) {
				throw new System.ArgumentNullException("match");
			}

			List<ListListletItem> collection = new List<ListListletItem>();
			foreach (var item in this as ICollection<ListListletItem>) {
				if (match(item)) {
					collection.Add(item);
				}
			}

			return collection;
		}
		#endregion

		#endregion
	}
}
