/*
 * A record within a block is a field container that also owns an ordered list of entries and a
 * default entry used as the template for new ones. Its index among the block's records drives
 * Previous and Next, and also MappedBLRecordIndex when no identifier field is set. With an
 * identifier field, that index instead counts earlier records that share the same identifier
 * value. New entries are numbered by list position and filled from the template, and deleting an
 * entry renumbers the entries after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using BL.Core.Interface;

namespace BL.Compile.Definitions.CPElement
{
    public class CPRecord : AbstractFieldContainer, ICPRecord
    {
        /// <summary>
        /// Template whose fields are copied into every entry that AppendOneDefaultListEntry
        /// creates.
        /// </summary>
        private ICPListEntry _defaultListEntry;

        private List<ICPListEntry> _cpListEntries = new List<ICPListEntry>();

        public IRecord MappedBLRecord { get; set; }
        public ICPRecord SyncRefCPRecord { get; set; }


        public CPRecord(CPBlockType set, IRecord rec, int idx)
        {
            Parent = set;
            MappedBLRecord = rec;
            _idx = idx;
            Layout = set.Layout;
            if (_defaultListEntry == null)
            {
                // A record built this way shares the template entry object of the block's default
                // record instead of building its own.
                _defaultListEntry = set.DefaultRecord.DefaultListEntry;
            }
        }

        public CPRecord(CPBlockType set)
        {
            Parent = set;
            MappedBLRecord = null;
            _idx = -1;
            Layout = set.Layout;
            // This record owns a fresh, empty template entry, whereas the indexed constructor
            // borrows one from set.DefaultRecord.
            _defaultListEntry = new CPListEntry(this);
        }

        internal void ResetIndex(int idx)
        {
            _idx = idx;
        }

        private ICPField _identifierField;
        private bool _identifierFieldExists = false;

        public bool IdentifierFieldExists => _identifierFieldExists;

        [XmlIgnore]
        public ICPField IdentifierField
        {
            get { return _identifierField; }
            set
            {
                // Assigning null also clears IdentifierFieldExists.
                _identifierField = value;
                _identifierFieldExists = value != null;
            }
        }

        public ICPField KeyField
        {
            get
            {
                if (_identifierField != null)
                    return _identifierField;
                // Falls back to the first value in the field dictionary when no identifier is set;
                // First throws if the record has no fields.
                return _dictCPField.Values.First();
            }
        }

        public int MappedBLRecordIndex
        {
            get
            {
                // With an identifier field, this counts the earlier records in the block that have
                // an equal identifier value. E.g. with identifiers A, B, A, the third record gets
                // 1 and the first gets 0. Without one, the result is just Index.
                int mappedIndex = 0;
                if (IdentifierFieldExists)
                {
                    foreach (CPRecord record in Parent as CPBlockType)
                    {
                        if (record == this)
                            break;
                        if (object.Equals(record.IdentifierField.CPValue, IdentifierField.CPValue))
                            mappedIndex++;
                    }
                }
                else
                {
                    mappedIndex = Index;
                }
                return mappedIndex;
            }
        }

        [XmlIgnore]
        public List<ICPListEntry> CPListEntries => _cpListEntries;

        public ICPListEntry DefaultListEntry => _defaultListEntry;

        public override ICPDocument Document => Parent.Parent as ICPDocument;


        /// <summary>
        ///     Create and append num default list entries.
        /// </summary>
        public List<ICPListEntry> AppendDefaultListEntries(int num)
        {
            var newEntries = new List<ICPListEntry>();
            // A zero or negative num appends nothing and returns an empty list.
            while (num-- > 0)
            {
                newEntries.Add(AppendOneDefaultListEntry());
            }
            return newEntries;
        }

        /// <summary>
        ///     Create and append one default list entry.
        /// </summary>
        public ICPListEntry AppendOneDefaultListEntry()
        {
            // The new index is the current count, so it equals the entry's position once appended;
            // e.g. with 2 entries the new one has index 2 and is named "Rec[Entry 2]".
            int newEntryIdx = CPListEntries.Count;
            var entryName = Name + "[Entry " + newEntryIdx + "]";
            var newEntry = new CPListEntry(this, newEntryIdx) {Name = entryName, FullName = entryName};
            // FullName is set in the initializer first because CopyFields builds the copied
            // fields' names from it.
            newEntry.CopyFields(DefaultListEntry);
            CPListEntries.Add(newEntry);
            Loger.Debug("Add List Entry : " + entryName);

            return newEntry;
        }

        /// <summary>
        ///     Create and append a new default entry and take over the ish item of the given entry
        /// </summary>
        public ICPListEntry AppendOneDefaultListEntry(ICPListEntry entry)
        {
            var newEntry = AppendOneDefaultListEntry();
            // Only IshItem is taken from the given entry; its field values are not copied.
            newEntry.IshItem = entry.IshItem;
            return newEntry;
        }

        /// <summary>
        ///     copy from a block record, usually in group
        /// </summary>
        public void CopyFields(ICPRecord rec)
        {
            foreach (var field in rec)
            {
                // The copies keep the source's values but take this record's FullName prefix;
                // unlike the list entry version, their Parent is not set here.
                var fieldCopy = field.MakeCopy();
                (fieldCopy as ICPElement).FullName = FullName + "[" + fieldCopy.FieldName + "]";
                this[fieldCopy.FieldName] = fieldCopy;
            }
            // Records from the indexed constructor share the block's template, so nothing is
            // copied when the templates are the same object; only a distinct template receives the
            // source template's fields.
            if (DefaultListEntry != (rec as CPRecord).DefaultListEntry)
            {
                Loger.Error("something wrong here!!");
                DefaultListEntry.CopyFields((rec as CPRecord).DefaultListEntry);
            }
        }

        public void RemoveAllEntries()
        {
            CPListEntries.Clear();
        }

        public ICPRecord CopyOf(ICPRecord rec)
        {
            return null;
        }

        public override ICPFieldContainer Previous()
        {
            // Neighbours come from the block's record list by Index; the first record has no
            // previous record.
            if (Index == 0)
                return null;
            else
                return ((Parent as ICPBlockType).CPRecords)[Index - 1];
        }

        public override ICPFieldContainer Next()
        {
            var allRecords = (Parent as ICPBlockType).CPRecords;
            if (Index == allRecords.Count() - 1)
                return null;
            else
                return allRecords[Index + 1];
        }

        public void DelListEntry(int index)
        {
            // An index at or beyond Count throws. After RemoveAt, each later entry takes its new
            // position, e.g. deleting 1 from [0,1,2] turns the old entry 2 into entry 1; every
            // entry must be a CPListEntry for this cast.
            if (_cpListEntries.Count() <= index)
            {
                throw new Exception("not found!!");
            }
            _cpListEntries.RemoveAt(index);
            for (int i = index; i < _cpListEntries.Count; i++)
            {
                (_cpListEntries[i] as CPListEntry).ResetIndex(i);
            }
        }


        public override bool Marked
        {
            get { return isMarked; }
            // Unlike a list entry, marking a record affects only the record itself.
            set { isMarked = value; }
        }

        public override void Accept(CPAVisitor vt, object context)
        {
            // The return value of BeginVisitRecord is not used, and VisitRecord gets the caller's
            // context. The context from EndVisitRecordFields is what the entries and
            // EndVisitRecord receive, so entries are visited after all fields.
            vt.BeginVisitRecord(this, context);
            var ctx = vt.VisitRecord(this, context);
            foreach (ICPField cpField in this)
            {
                cpField.Accept(vt, ctx);
            }
            ctx = vt.EndVisitRecordFields(this, ctx);
            foreach (var cpEntry in CPListEntries)
            {
                (cpEntry as CPListEntry).Accept(vt, ctx);
            }
            vt.EndVisitRecord(this, ctx);
        }

        public override void AcceptDefault(CPAVisitor vt, object context)
        {
            // Skips BeginVisitRecord and visits only the template entry, not the real entries.
            var ctx = vt.VisitRecord(this, context);
            foreach (ICPField cpField in this)
            {
                cpField.Accept(vt, ctx);
            }
            ctx = vt.EndVisitRecordFields(this, ctx);
            DefaultListEntry.Accept(vt, ctx);
            vt.EndVisitRecord(this, ctx);
        }
    }
}
