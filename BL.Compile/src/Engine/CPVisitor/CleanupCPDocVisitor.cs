/*
 * Deletes unmarked records from each visited block and unmarked list entries from each visited
 * record, then lets the base visitor carry on into the remaining children.
 */
namespace BL.Compile.Engine.CPVisitor
{
    using BL.Compile.Interface;
    using BL.Compile.Interface.DataContract;
    using BL.Compile.Interface.CPVisitor;
    using System.Collections.Generic;
    using System.Linq;
    using BL.Compile.Definitions;

    delegate void DelCPItem(int index);

    internal class CleanupCPDocVisitor : CPAVisitor
    {
        # region BlockType

        /// <summary>
        /// Indices are collected first and deleted after the loop, so the block is not changed
        /// while it is enumerated; a block with IsSynedRecord set keeps all its records.
        /// </summary>
        public override object VisitBlockType(ICPBlockType blk, object context)
        {
            List<int> delRecords = new List<int>();
            // Handle Non-Marked records (except synthestic record section)
            foreach (ICPRecord rec in blk)
            {
                if (rec.Marked == false && blk.IsSynedRecord == false)
                {
                    delRecords.Add(rec.Index);
                    Loger.Debug("Delete non-mapped CP Record: " + rec.FullName);
                }

            }
            // Sorting then reversing deletes from the highest index down; with indices 2 and 5,
            // index 5 is removed before 2.
            delRecords.Sort();
            delRecords.Reverse();
            delRecords.ForEach(s => blk.DelCPRecord(s));

            return base.VisitBlockType(blk, context);
        }
        #endregion

        #region Record
        /// <summary>
        /// Same pass for the record's list entries, with no synthesized-block exception: every
        /// unmarked entry is removed before the base visit.
        /// </summary>
        public override object BeginVisitRecord(ICPRecord record, object context)
        {
            List<int> delListEntries = new List<int>();
            // Handle Non-Marked list entry
            foreach (ICPListEntry entry in record.CPListEntries)
            {
                if (entry.Marked == false)
                {
                    delListEntries.Add(entry.Index);
                    Loger.Debug("Delete non-mapped CP List Entry: " + entry.FullName);
                }

            }
            delListEntries.Sort();
            delListEntries.Reverse();
            delListEntries.ForEach(s => record.DelListEntry(s));

            return base.BeginVisitRecord(record, context);
        }
        #endregion

        private void ReverseDelCPItem(List<int> delIndexs, DelCPItem delFunc)
        {
            for (int i = delIndexs.Count - 1; i >= 0; i--)
            {
                delFunc(delIndexs[i]);
            }
        }

    }
}
