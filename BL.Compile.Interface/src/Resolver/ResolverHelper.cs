/*
 * Finds which CP block types hold fields named like the fields of a BL record, and returns one
 * descriptor per block type name. The default path asks the CP document for field containers by
 * name, one field at a time, and turns each container into a descriptor. It lets an optional
 * callback see each field's list, then merges that list into the result without duplicates. The
 * _OLD variant reaches the same merge by walking the whole document with a visitor once per field.
 */
using BL.Core.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Interface.CPVisitors;

namespace BL.Compile.Interface.Resolver
{
    public class ResolverHelper
    {
        /// <summary>
        /// index defaults to -1 and is only passed through to the callback; callback may be null.
        /// </summary>
        public static List<CPRecordDescriptor> FindMappedCPBlockTypeForBLRecord_DefaultEx(IRecord blRec, ICPDocument cpDoc, int index = -1, CompleteBlockTypeDescriptor callback = null)
        {
            List<CPRecordDescriptor> cpRecDescList = new List<CPRecordDescriptor>();

            foreach (var item in blRec.FieldsCollection.Values)
            {
                FindCPDescForField(blRec, cpDoc, item.Name, index, cpRecDescList, AddBlockTypeList, callback);
            }
            return cpRecDescList;
        }

        public static List<CPRecordDescriptor> FindMappedCPBlockTypeForBLRecord_DefaultEx_OLD(IRecord blRec, ICPDocument cpDoc, int index = -1, CompleteBlockTypeDescriptor callback = null)
        {
            List<CPRecordDescriptor> cpRecDescList = new List<CPRecordDescriptor>();

            foreach (var blField in blRec.FieldsCollection.Values)
            {
                using (FindCPBlockTypeDescriptorVisitor visitor = new FindCPBlockTypeDescriptorVisitor(blField.Name))
                {
                    cpDoc.Accept(visitor, null);
                    if (visitor.CPRecordDescriptorList != null 
                        && visitor.CPRecordDescriptorList.Count() > 0 
                        && visitor.CPRecordDescriptorList.Count() > 0)
                    {
                        if (callback != null)
                        {
                            callback(visitor.CPRecordDescriptorList, blRec, index);
                        }
                        AddBlockTypeList(cpRecDescList, visitor.CPRecordDescriptorList);
                    }
                }
            }
            return cpRecDescList;
        }
       
        public static void FindCPDescForField(IRecord blRec, 
                                            ICPDocument cpDoc, 
                                            string name, 
                                            int index, 
                                            List<CPRecordDescriptor> cpRecDescList, 
                                            AddBlockTypeList addFunc, 
                                            CompleteBlockTypeDescriptor completeFunc)
            
        {
            // Names without containers produce no descriptors and skip both the callback and
            // addFunc.
            List<ICPFieldContainer> cpFieldContList = cpDoc.GetFieldContainer(name);
            if (cpFieldContList != null && cpFieldContList.Count()>0 && cpFieldContList.Count() > 0)
            {
                List<CPRecordDescriptor> DescList = new List<CPRecordDescriptor>();
                cpFieldContList.ForEach(s =>
                {
                    if (s is ICPRecord)
                    {
                        // A record's parent is taken as the block type; a list entry sits one
                        // level deeper, so its grandparent is used and IsListEntry is set.
                        DescList.Add(new CPRecordDescriptor() { BlockType = (s as ICPRecord).Parent as ICPBlockType, IsListEntry = false });
                    }
                    else if (s is ICPListEntry)
                    {
                        DescList.Add(new CPRecordDescriptor() { BlockType = (s as ICPListEntry).Parent.Parent as ICPBlockType, IsListEntry = true });
                    }
                    else
                        throw new Exception("shall not come here");
                });
                if (addFunc == null)
                {
                    throw new Exception("internal error");
                }
                addFunc(cpRecDescList, DescList, blRec, index, completeFunc);
            }
        }

        static void AddBlockTypeList(List<CPRecordDescriptor> cpRecDescList, List<CPRecordDescriptor> DescList, IRecord blRec, int index, CompleteBlockTypeDescriptor callback = null)
        {
            // The callback sees the per-field list before the merge, including block types already
            // present in the full list.
            if (callback != null)
            {
                callback(DescList, blRec, index);
            }
            AddBlockTypeList(cpRecDescList, DescList);
        }
        public static void AddBlockTypeList(List<CPRecordDescriptor> fullList, List<CPRecordDescriptor> oneList)
        {
            foreach (var rd in oneList)
            {
                // Merging matches on block type Name and keeps the first descriptor: if field A is
                // found in block X as a record and field B in X as a list entry, X stays with
                // IsListEntry false.
                CPRecordDescriptor cprd = fullList.Find(s => s.BlockType.Name == rd.BlockType.Name);
                if (cprd == null)
                {
                    fullList.Add(rd);
                }
            }
        }
    }
}
