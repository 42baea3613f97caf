/*
 * One entry in a record's list is a field container that knows its position among its record's
 * entries and uses that position to find its neighbours. Entries are filled by copying fields from
 * a template entry, and each copy is re-parented to the entry and named under its full name.
 * Marking an entry also marks its owning record. Visitors walk an entry as begin, visit, each
 * field, then end.
 */
using System;
using System.Linq;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;

namespace BL.Compile.Definitions.CPElement
{
    public class CPListEntry : AbstractFieldContainer, ICPListEntry
    {
        public CPListEntry()
        {
        }

        public override ICPDocument Document
        {
            // Walks entry to record to block to document, matching the record's own two-step
            // lookup.
            get { return Parent.Parent.Parent as ICPDocument; }
        }

        public CPListEntry(ICPRecord set, int idx)
        {
            Parent = set;
            _idx = idx;
        }

        /// <summary>
        /// Index -1 marks an entry that is not in the record's list, such as the record's own
        /// template entry.
        /// </summary>
        public CPListEntry(ICPRecord set)
        {
            Parent = set;
            _idx = -1;
        }

        /// <summary>
        /// CPRecord.DelListEntry calls this to keep each index equal to its list position after a
        /// removal.
        /// </summary>
        internal void ResetIndex(int idx)
        {
            _idx = idx;
        }

        /// <summary>
        /// Each field is copied, then given this entry as its parent and a full name built from
        /// this entry's FullName, e.g. "Rec[Entry 0]" plus "[Speed]" gives "Rec[Entry 0][Speed]".
        /// </summary>
        public void CopyFields(ICPListEntry entry)
        {
            foreach (var field in entry)
            {
                var fieldCopy = field.MakeCopy();
                this[fieldCopy.FieldName] = fieldCopy;
                (fieldCopy as ICPElement).Parent = this;
                (fieldCopy as ICPElement).FullName = FullName + "[" + fieldCopy.FieldName + "]";
            }
        }

        public override ICPFieldContainer Previous()
        {
            // Neighbours are looked up by Index in the record's list, so they are only right while
            // Index matches the list position; the first entry has no previous entry.
            if (Index == 0)
                return null;
            else
                return ((Parent as ICPRecord).CPListEntries)[Index - 1];
        }

        public override ICPFieldContainer Next()
        {
            var allEntries = (Parent as ICPRecord).CPListEntries;
            // The last entry, at position Count - 1, has no next entry.
            if (Index == allEntries.Count() - 1)
                return null;
            else
                return allEntries[Index + 1];
        }

        public override bool Marked
        {
            get { return isMarked; }
            set
            {
                // Setting either true or false marks the parent record true; unmarking an entry
                // never unmarks its record.
                if (!(Parent as ICPRecord).Marked)
                    (Parent as ICPRecord).Marked = true;
                isMarked = value;
            }
        }


        public override void Accept(CPAVisitor vt, object context)
        {
            // The context returned by BeginVisitListEntry goes into VisitListEntry, and that
            // result is what the fields and EndVisitListEntry receive.
            var bctx = vt.BeginVisitListEntry(this, context);
            var ctx = vt.VisitListEntry(this, bctx);
            foreach (var cpField in this)
            {
                cpField.Accept(vt, ctx);
            }
            vt.EndVisitListEntry(this, ctx);
        }

        public override void AcceptDefault(CPAVisitor vt, object context)
        {
            // An entry has no separate default form, so default visiting is the same as Accept.
            this.Accept(vt, context);
        }
    }
}
