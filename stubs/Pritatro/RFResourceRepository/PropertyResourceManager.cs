// Stand-in for the outside resource repository (RFResourceRepository): the ResourceManager of its resource classes,
// whose texts are the classes' static string properties (one culture only). Its resource set is also read as a
// dictionary of the texts by name.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace RFResourceRepository
{
    public class PropertyResourceManager : ResourceManager
    {
        private readonly Type resourceType;

        public PropertyResourceManager(Type resourceType)
        {
            this.resourceType = resourceType;
        }

        /// <summary>
        /// Culture, createIfNotExists and tryParents are ignored in this stub. Every call builds a
        /// new set from the type's public static string properties, whereas
        /// ResourceManager.GetResourceSet looks up a resource set for the given culture.
        /// </summary>
        public new ResourceTexts GetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            Hashtable texts = new Hashtable();
            foreach (PropertyInfo property in resourceType.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)))
            {
                texts[property.Name] = property.GetValue(null);
            }
            return new ResourceTexts(texts);
        }

        public override string GetString(string name, CultureInfo culture)
        {
            return GetResourceSet(culture, true, true).GetString(name);
        }

        public override string GetString(string name)
        {
            return GetString(name, CultureInfo.CurrentUICulture);
        }
    }

    /// <summary>
    /// The texts of a resource class, by name.
    /// </summary>
    public class ResourceTexts : ResourceSet, IDictionary
    {
        private readonly Hashtable texts;

        public ResourceTexts(Hashtable texts) : base(new TextsReader(texts))
        {
            this.texts = texts;
        }

        public object this[object key] { get { return texts[key]; } set { throw new NotSupportedException(); } }

        public ICollection Keys { get { return texts.Keys; } }

        public ICollection Values { get { return texts.Values; } }

        public bool IsReadOnly { get { return true; } }

        public bool IsFixedSize { get { return true; } }

        public int Count { get { return texts.Count; } }

        public object SyncRoot { get { return texts.SyncRoot; } }

        public bool IsSynchronized { get { return false; } }

        public bool Contains(object key) { return texts.ContainsKey(key); }

        public void Add(object key, object value) { throw new NotSupportedException(); }

        public void Clear() { throw new NotSupportedException(); }

        public void Remove(object key) { throw new NotSupportedException(); }

        public void CopyTo(Array array, int index) { texts.CopyTo(array, index); }

        private class TextsReader : IResourceReader
        {
            private readonly Hashtable texts;

            public TextsReader(Hashtable texts)
            {
                this.texts = texts;
            }

            public IDictionaryEnumerator GetEnumerator()
            {
                return texts.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Close()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
