/*
 * Root of the compile tree. It keys block types by set name and keeps the product family and
 * codeplug version given to its constructor. Lookups work by set name, by IshItemType, and by
 * IshItemName (type first, then id). A field container reports each new field to AddNewField,
 * which records which default containers hold each field name; GetFieldContainer returns that
 * list. Accept visits sets in dictionary order, while AcceptWithSortedItems visits them sorted
 * ordinally by name. Output writes every field through Loger.Debug, which prints only when
 * detailed logging is on.
 */
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace BL.Compile.Definitions.CPElement
{

    /// <summary>
    /// This object is the definition of the internal data structure of Compile
    /// tool.
    /// </summary>
    public class CPDocument : AbstractCPRepeatableItem<ICPBlockType>, ICPDocument
    {
        /// <summary>
        /// Items returns a new list on each call, so changes to it do not reach the dictionary.
        /// </summary>
        public List<ICPBlockType> CPSets { get { return Items; } } 

        public CPDocument(ProductFamily productFamily, string cpVersion)
        {
            _productFamily = productFamily;
            _codeplugVersion = cpVersion;
        }
        /// <summary>
        /// With packing true each field logs its BLPath, otherwise its CPValue. Nothing appears
        /// unless Loger.outputDetails is set.
        /// </summary>
        public void Output(bool packing = true)
        {
            foreach (CPBlockType set in CPSets)
            {
                Loger.Debug("\n\nSET : " + set.Name);
                foreach (CPRecord rec in set)
                {
                    Loger.Debug("\n");
                    foreach (ICPField field in rec)
                    {
                        if (packing)
                            Loger.Debug(((ICPElement)field).FullName + " = " + field.BLPath);
                        else
                            Loger.Debug(((ICPElement)field).FullName + " = " + field.CPValue);
                    }

                    foreach (ICPListEntry listEntry in rec.CPListEntries)
                    {
                        foreach (ICPField field in (CPListEntry)listEntry)
                        {
                            if (packing)
                                Loger.Debug(((ICPElement)field).FullName + " = " + field.BLPath);
                            else
                                Loger.Debug(((ICPElement)field).FullName + " = " + field.CPValue);
                        }

                    }
                }
            }
        }
        public string Serialize()
        {
            string ret = null;
            // XmlSerializer is built for the runtime type, so a subclass serialises with its own
            // members.
            XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                ms.SetLength(0L);
                xmlSerializer.Serialize(ms, this);
                ms.Flush();
                // GetBuffer exposes the whole underlying buffer, which can be larger than the
                // written data, so decoding stops at ms.Length to avoid trailing zero bytes.
                ret = System.Text.Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length);
            }
            return ret;
        }

        /// <summary>
        /// sort items using Name not order add due to Set not in order
        /// </summary>        
        public void AcceptWithSortedItems(CPAVisitor vt, object context)
        {
            object ret = vt.VisitDocument(this, context);
            // CPSets returns a fresh list, so sorting it leaves the dictionary's own order
            // unchanged.
            List<ICPBlockType> items = CPSets;
            items.Sort(delegate(ICPBlockType a, ICPBlockType b)
            {
                // Ordinal comparison orders by character code, so "Zone" sorts before "channel"
                // because uppercase letters come first.
                return string.Compare(a.Name, b.Name, StringComparison.Ordinal);
            });
            foreach (ICPBlockType set in items)
            {
                set.Accept(vt, ret);
            }
            vt.EndVisitDocument(this, context);
        }

        public override void Accept(CPAVisitor vt, object context)
        {
            object ret = vt.VisitDocument(this, context);
            foreach (CPBlockType itm in this)
            {
                itm.Accept(vt, ret);
            }
            vt.EndVisitDocument(this, context);

        }

        public override void AcceptDefault(CPAVisitor vt, object context)
        {
            // For a document the default traversal is the same as the full traversal.
            Accept(vt, context);
        }

        public override ICPDocument Document
        {
            get { return this; }
        }

        public override ICPBlockType this[string setName]
        {
            get
            {
                if (_dictCPField.ContainsKey(setName))
                {
                    return _dictCPField[setName];
                }
                return null;
            }
            set
            {
                // Same rule as the block-type indexer: new names are added with Parent set, and
                // existing names throw "duplicated set".
                if (!_dictCPField.ContainsKey(setName))
                {
                    _dictCPField[setName] = value;
                    _dictCPField[setName].Parent = this;
                }
                else
                {
                    throw new Exception("duplicated set");
                }

            }
        }
        #region BusinessLogic extension for document
        /// <summary>
        /// get CPSet by item IshType
        /// </summary>
        /// <param name="ishItemType">item IshType</param>
        /// <returns>ICPBlockType</returns>
        public ICPBlockType this[int ishItemType]
        {
            get
            {
                // Returns the first set in dictionary order whose IshItemType matches, or null
                // when no set matches.
                ICPBlockType blk = null;
                foreach (ICPBlockType curBlk in _dictCPField.Values)
                {
                    if (curBlk.IshItemType == ishItemType)
                    {
                        blk = curBlk;
                        break;
                    }
                }
                return blk;
            }
        }


        /// <summary>
        /// get recod by ishitem
        /// </summary>
        public ICPRecord this[IshItemName ishName]
        {
            get
            {
                // Resolves the block by ishName.Type, then the record by ishName.Id. The result is
                // null when there is no such block or it holds no records.
                ICPBlockType cb = this[ishName.Type];
                if (cb == null || cb.Count() == 0)
                {
                    return null;
                }
                return cb.GetCPRecordByIshID(ishName.Id);
            }
        }
        /// <summary>
        /// check if the docuemnt has sets
        /// </summary>
        public bool IsReady()
        {
            // True once at least one set has been added.
            return _dictCPField.Keys.Count() > 0;
        }
        #endregion

        public void DelCPRecord(IshItemName ishName)
        {
            ICPRecord rec = this[ishName];
            // Removes the record from its own parent block through that block's FullName-based
            // removal.
            ICPBlockType parentBlkType = rec.Parent as ICPBlockType;
            (parentBlkType as CPBlockType).DelCPRecord(rec);
        }

        public void DelBlockType(string blockType)
        {
            // Finds the first set whose Name matches, then removes the dictionary entry holding
            // that same instance. The insertion key is therefore removed even if it differs from
            // Name.
            ICPBlockType t = Items.Find(delegate(ICPBlockType s)
            {
                return s.Name == blockType;
            });
            if (t != null)
            {
                _dictCPField.Remove(_dictCPField.First(item => item.Value == t).Key);
            }
        }
        /// <summary>
        /// Maps a field name to the default containers that hold a field with that name. Entries
        /// are only added, never removed.
        /// </summary>
        private Dictionary<String, List<ICPFieldContainer>> _fieldMap = new Dictionary<string, List<ICPFieldContainer>>();
        public List<ICPFieldContainer> GetFieldContainer(String name)
        {
            // Returns null rather than an empty list for a name that was never registered.
            if (!_fieldMap.Keys.Contains(name))
            {
                return null;
            }
            return _fieldMap[name];

        }
        internal void AddNewField(ICPField field)
        {
            // Every field gets the document back-reference, including fields that are not indexed
            // below.
            field.CPDocument = this;
            ICPFieldContainer parent = (field as ICPElement).Parent as ICPFieldContainer;

            if (parent == null)
            {
                throw new Exception("Internal Error");
            }
            // Only containers still at DEFAULT_INDEX are indexed, so fields in ordinary records
            // are not listed.
            if (parent.IsDefaultContainer)
            {
                // A default list entry is skipped when its owning record is not a default
                // container, so only entries inside template records are listed.
                if (parent is CPListEntry && !((parent as CPListEntry).Parent as CPRecord).IsDefaultContainer)
                    return;
                if (!_fieldMap.Keys.Contains(field.FieldName))
                {
                    _fieldMap[field.FieldName] = new List<ICPFieldContainer>();
                }
                // A container appears at most once per field name, because the container's indexer
                // rejects duplicate field names.
                _fieldMap[field.FieldName].Add(parent);
            }
        }

        private string _codeplugVersion = string.Empty;
        public string CodeplugVersion { get { return _codeplugVersion; } }
        private ProductFamily _productFamily;
        public ProductFamily ProductFamily { get { return _productFamily; } }
    }
}
