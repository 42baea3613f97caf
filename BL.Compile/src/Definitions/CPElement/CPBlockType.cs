/*
 * A block type is a named collection of records keyed by record name. Its default record serves as
 * the template for new records. Records enter through the string indexer, which rejects duplicate
 * names and sets Parent. Most arrive via AppendOneDefaultRecord, which names them "Name[id]" and
 * copies the template's fields into them. A visitor walks the block, then each record, then gets
 * EndVisitBlockType. AcceptDefault visits only the template. Positional access (this[int],
 * DelCPRecord(int), GetBlkIdxByMappedRec) follows the Dictionary's enumeration order.
 */
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BL.Compile.Definitions.CPElement
{
    /// <summary>
    /// 表示一个ICPBlockType,通常存储的为数据ListEntry
    /// 亦是记录的集合
    /// </summary>
    public class CPBlockType : AbstractCPRepeatableItem<ICPRecord>, ICPBlockType
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; only the two-argument constructor
        /// creates the template record.
        /// </summary>
        CPRecord _defaultRecord = null;
        private int _ishItemType;

        public bool IsListBlk { get; set; }
        public string BaseSetName { get; set; }

        public CPBlockType() { }
        public CPBlockType(ILayout layout, int IshItemType)
        {
            Layout = layout;
            _ishItemType = IshItemType;
            _defaultRecord = new CPRecord(this);
            
        }

        public ICPRecord DefaultRecord
        {
            get
            {
                return _defaultRecord;
            }
        }
      
        public List<ICPRecord> CPRecords
        {
            get 
            {
                // Builds a new list on every call, so adding to or removing from the returned list
                // leaves the block unchanged.
                return _dictCPField.Values.ToList(); 
            }
        }
        public bool IsSynedRecord
        {
            get;
            set;

        }
        public ICPRecord this[int idx]
        {
            get
            {
                // Copies all values into an array on each call, so this costs O(n). An idx outside
                // 0..Count-1 throws IndexOutOfRangeException.
                return _dictCPField.Values.ToArray()[idx];
            }
        }

        /// <summary>
        /// Linear scan that returns the first record whose IshItem.Id equals ishID, or null when no
        /// record matches.
        /// </summary>
        public ICPRecord GetCPRecordByIshID(int ishID)
        {
            foreach (ICPRecord rc in _dictCPField.Values)
            {
                if (rc.IshItem.Id == ishID)
                {
                    return rc;
                }
            }
            return null;
        }

      
        /// <summary>
        /// The getter returns null for unknown names instead of throwing. The setter only adds: an
        /// existing name throws "duplicated record", so a record cannot be replaced through this
        /// indexer.
        /// </summary>
        public override ICPRecord this[string recordName]
        {
            get
            {
                if (_dictCPField.ContainsKey(recordName))
                {
                    return _dictCPField[recordName];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (!_dictCPField.ContainsKey(recordName))
                {
                    _dictCPField[recordName] = value;
                    // Setting Parent lets the record reach this block, and through it the
                    // document.
                    _dictCPField[recordName].Parent = this;
                }
                else
                {
                    throw new Exception("duplicated record");
                }
            }
        }

        public void RemoveAll()
        {
            _dictCPField.Clear();
        }

        public ICPRecord Last()
        {
            return _dictCPField.Values.Last();
        }

        public int IshItemType
        {
            get { return _ishItemType; }
        }

        #region Public interface for lookup path solver

        /// <summary>
        /// index is a position in key enumeration order. Any index &gt;= Count throws "no found",
        /// and a negative index fails on the array access.
        /// </summary>
        public void DelCPRecord(int index)
        {
            if (_dictCPField.Keys.Count() <= index)
            {
                throw new Exception("no found");
            }
            _dictCPField.Remove(_dictCPField.Keys.ToArray()[index]);
        }

        #endregion
        public override ICPDocument Document
        {
            // Resolves only when the parent is an ICPDocument; otherwise it is null.
            get { return Parent as ICPDocument; }
        }

        #region ICPElement Members

        public override void Accept(CPAVisitor vt, object context)
        {
            // The value returned by VisitBlockType becomes the context for each record, while
            // EndVisitBlockType receives the original context.
            object ret = vt.VisitBlockType(this, context);
            // The foreach casts each item to CPRecord, so any other ICPRecord implementation
            // stored here throws InvalidCastException.
            foreach (CPRecord itm in this)
            {
                itm.Accept(vt, ret);
            }

            vt.EndVisitBlockType(this, context);
        }

        public override void AcceptDefault(CPAVisitor vt, object context)
        {
            object ret = vt.VisitBlockType(this, context);
            DefaultRecord.Accept(vt, ret);
        }
        #endregion

        public List<ICPRecord> AppendDefaultRecords(int num)
        {
            List<ICPRecord> result = new List<ICPRecord>();
            // A num of zero or less returns an empty list. For example, num = 3 appends three
            // records and returns them in order.
            while (num-- > 0)
            {
                result.Add(AppendOneDefaultRecord());
            }
            return result;
        }

        public ICPRecord AppendOneDefaultRecord()
        {
            // Starts at the current count and probes upward for a free name. Example: block "Zone"
            // holds two records, but "Zone[2]" survived an earlier deletion; id moves from 2 to 3
            // and the new record is "Zone[3]".
            int id = CPRecords.Count;
            while (_dictCPField.ContainsKey(Name + "[" + id + "]"))
            {
                id++;
            }
            string name = Name + "[" + id + "]";
            CPRecord newRecord = new CPRecord(this, null, id) { Name = name, FullName = name };
            // The new record starts as a copy of the template's fields.
            newRecord.CopyFields(DefaultRecord);
            // The indexer sets Parent. Its duplicate check cannot fire because the loop above
            // picked an unused name.
            this[name] = newRecord;
            Loger.Debug("Add record : " + name);
            return newRecord;
        }

        public ICPRecord AppendOneDefaultRecord(ICPRecord cpRec)
        {
            // Appends a copy of the template, then gives it cpRec's IshItem. cpRec itself is not
            // added.
            ICPRecord newInstance = AppendOneDefaultRecord();
            newInstance.IshItem = cpRec.IshItem;
            return newInstance;
        }

        public ICPRecord AppendOneRecord(ICPRecord cpRec)
        {
            // Unlike AppendOneDefaultRecord, this does not probe for a free name. If "Name[count]"
            // already exists, the indexer throws "duplicated record".
            int id = CPRecords.Count;
            string name = Name + "[" + id + "]";
            cpRec.Name = name;
            cpRec.FullName = name;
            (cpRec as CPRecord).ResetIndex(id);
            this[name] = cpRec;
            Loger.Debug("Add record : " + name);
            return cpRec;
        }
        internal int GetBlkIdxByMappedRec(IRecord iRecord)
        {
            // Returns the enumeration position of the first record whose MappedBaseSetRecord is
            // the same reference as iRecord, and throws when none matches.
            int i = 0;
            foreach (ICPRecord rec in this)
            {
                if (rec.MappedBaseSetRecord == iRecord)
                {
                    return i;
                }
                i++;
            }
            throw new Exception("Cannot found corresponding Block!!");
        }

        internal void DelCPRecord(ICPRecord cpRec)
        {
            // Removes by FullName. This matches only when the key equals FullName, as the Append
            // methods arrange; otherwise Dictionary.Remove removes nothing.
            _dictCPField.Remove(cpRec.FullName);
        }
    }
}
