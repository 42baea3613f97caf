/*
 * Base types for every element of the compile tree. AbstractCPElement holds the name, full name,
 * parent, layout and tag; its Accept and AcceptDefault do nothing unless overridden.
 * AbstractCPRepeatableItem<T> stores children in a string-keyed Dictionary and enumerates a
 * snapshot list, so children can be removed during a foreach without breaking the loop.
 * AbstractFieldContainer adds a field indexer that also registers each new field with the owning
 * CPDocument, and hands XML writing to RepeatableItemSerializeHelper.
 */
using BL.Compile.Core.Definitions;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using BL.Core.Interface;
using BL.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BL.Compile.Definitions.CPElement
{
    public abstract class AbstractCPElement : ICPElement
    {
        #region ICPElement Members

        public string Name { get; set; }

        public string FullName { get; set; }

        public ICPElement Parent { get; set; }

        /// <summary>
        /// Each subclass decides how to reach the root, usually through its Parent chain.
        /// </summary>
        public abstract ICPDocument Document { get; }

        public ILayout Layout { get; set; }

        public virtual void Accept(CPAVisitor vt, object context)
        {
            
        }

        public virtual void AcceptDefault(CPAVisitor vt, object context)
        {
            
        }

        public object Tag
        {
            get;
            set;
        }

        #endregion
        
        public void Add(object obj)
        {

        }
    }

    /// <summary>
    ///此类代表了索引、元素和记录的集合
    /// </summary>
    public abstract class AbstractCPRepeatableItem<T> : AbstractCPElement, ICPRepeatableItem<T>, IEnumerable<T>
    {
        /// <summary>
        /// Keys are child names. Positional lookups in subclasses rely on this dictionary's
        /// enumeration order.
        /// </summary>
        protected Dictionary<string, T> _dictCPField = new Dictionary<string, T>();
        /// <summary>
        /// Starts at -1, which IsDefaultContainer treats as the template. Only subclasses change
        /// it.
        /// </summary>
        protected int _idx = CompileDefinitions.DEFAULT_INDEX;

        public abstract T this[string fieldName] { get; set; }

        public int Index { get { return _idx; } }
        public IRecord MappedBaseSetRecord { get; set; }
        [XmlIgnore]
        public List<IRecord> MappedBLRecords { get; set; }
        private IIshItemName _ishItemName;
        [XmlIgnore]
        public List<T> Items
        {
            get
            {
                // ToList copies the values, so every call yields an independent list.
                return _dictCPField.Values.ToList<T>();
            }
        }
        #region IEnumerable 成员

        public IEnumerator<T> GetEnumerator()
        {
            // The enumerator walks a snapshot taken when it is created, so later additions or
            // removals are not seen and do not invalidate it.
            return new ItemsEnumerator(this);
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ItemsEnumerator(this);
        }

        public IIshItemName IshItem
        {
            get
            {
                return _ishItemName;
            }
            set { _ishItemName = value; }
        }
        #endregion

        #region apt enumerator

        private class ItemsEnumerator : IEnumerator<T>
        {
            private IEnumerator<T> ie;
            public ItemsEnumerator(AbstractCPRepeatableItem<T> rec)
            {
                // The list's struct enumerator is boxed here, so MoveNext and Reset act on this
                // one boxed copy.
                ie = (IEnumerator<T>)rec.Items.GetEnumerator();
            }

            #region IEnumerator<T> 成员

            public T Current
            {
                get { return ie.Current; }
            }

            #endregion

            #region IDisposable 成员

            public void Dispose()
            {
                ie.Dispose();
                GC.SuppressFinalize(this);
            }

            #endregion

            #region IEnumerator 成员

            object System.Collections.IEnumerator.Current
            {
                get { return ie.Current; }
            }

            public bool MoveNext()
            {
                return ie.MoveNext();
            }

            public void Reset()
            {
                ie.Reset();
            }

            #endregion
        }
        #endregion
    }

    public abstract class AbstractFieldContainer : AbstractCPRepeatableItem<ICPField>, ICPFieldContainer, IXmlSerializable
    {

        public override ICPField this[string fieldName]
        {
            get
            {
                if (_dictCPField.ContainsKey(fieldName))
                {
                    return _dictCPField[fieldName];
                }
                return null;
            }
            set
            {
                if (!_dictCPField.ContainsKey(fieldName))
                {
                    // Parent is set before registration because AddNewField reads the field's
                    // Parent. The container must already be attached so that Document yields a
                    // CPDocument; otherwise the call below throws NullReferenceException.
                    _dictCPField[fieldName] = value;
                    (_dictCPField[fieldName] as ICPElement).Parent = this;
                    (Document as CPDocument).AddNewField(value);
                }
                else
                {
                    throw new Exception("duplicated field");
                }
            }
        }
        /// <summary>
        /// Backing flag that subclasses can use for their Marked implementation.
        /// </summary>
        protected bool isMarked = false;
        public abstract bool Marked { get; set; }
        #region ICPFieldContainer 成员

        public List<ICPField> CPFields
        {
            get { return Items; }
        }

        public bool IsDefaultContainer
        {
            get
            {
                // True while the index is still DEFAULT_INDEX (-1).
                return _idx == CompileDefinitions.DEFAULT_INDEX;
            }
        }
        #endregion
        public abstract ICPFieldContainer Previous();

        public abstract ICPFieldContainer Next();

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return RepeatableItemSerializeHelper.GetSchema();
        }

        public void ReadXml(XmlReader reader)
        {
            RepeatableItemSerializeHelper.ReadXml(reader);
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes the current field list; how each field is written is decided by
            // RepeatableItemSerializeHelper.
            RepeatableItemSerializeHelper.WriteXml(writer, CPFields);
        }

        #endregion
    }
}
