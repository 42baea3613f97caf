/*
 * Collects, while a document is walked, one descriptor for each block type whose default record or
 * default list entry holds a field with the given name. The list starts empty and only grows, and
 * the first descriptor added for a block type name is the one that stays.
 */
using System;
using System.Collections.Generic;
using BL.Compile.Interface.CPVisitor;

namespace BL.Compile.Interface.CPVisitors
{
    public class FindCPBlockTypeDescriptorVisitor : CPAVisitor
    {
        public List<CPRecordDescriptor> CPRecordDescriptorList { get; set; }
        string _fieldName = String.Empty;
        public FindCPBlockTypeDescriptorVisitor(string fieldName)
        {
            _fieldName = fieldName;
            CPRecordDescriptorList = new List<CPRecordDescriptor>();
        }
        public override object VisitBlockType(ICPBlockType blk, object context)
        {
            CPRecordDescriptor cprd = new CPRecordDescriptor() { BlockType = blk };
            // The default record is checked first, so a block that has the field in both places is
            // recorded with IsListEntry false.
            ICPField fld = blk.DefaultRecord[_fieldName];
            if (fld == null)
            {
                fld = blk.DefaultRecord.DefaultListEntry[_fieldName];
                cprd.IsListEntry = true;
            }
            if (fld != null)
            {
                AddDescriptor(cprd);
            }
            return context;
        }

        void AddDescriptor(CPRecordDescriptor cprd)
        {
            CPRecordDescriptor cprdExisted = CPRecordDescriptorList.Find(s => s.BlockType.Name == cprd.BlockType.Name);
            if (cprdExisted == null)
            {
                CPRecordDescriptorList.Add(cprd);
            }
        }
    }

}
