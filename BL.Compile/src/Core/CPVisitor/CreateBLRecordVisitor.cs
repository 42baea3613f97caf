using BL.Compile.Core.CPElements;
using BL.Compile.Core.Interface;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;
using BL.Compile.Definitions;
using BL.Compile.Definitions.Interface;
using BL.Compile.Interface;
using BL.Compile.Interface.CPElements;
using BL.Compile.Interface.CPValue;
using BL.Compile.Interface.CPVisitor;
using BL.Core.Interface;
using BL.Compile.Core.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BL.Compile.Core.CPVisitor
{
    /* A visitor that invokes the resolvers to map the CP records and
     * list entries to BL records, and assigns the CP field values to
     * the mapped BL fields.
     */
    class CreateBLRecordVisitor : CPAVisitor
    {
        IBLDocument BLDocument;                 // loaded BLDocument for dataflow ctx
        IContextHelper contextFinder;           // field finder helper

        Dictionary<string, Dictionary<IshItemName, List<int>>> ListletItemMap;      // List\[\d+\] -> IshItemName/ListIdx
        Dictionary<string, List<IRecSet>> Field2RecsetMap;

        public ReferenceTracker ReferenceTracker = new ReferenceTracker();    //  IshItem obj -> BL Rec/field mapping tracker 

        public List<string> NonEmptyRecsetList = new List<string>();      // track the BL recset that actually includes any BL rec/field
        public CreateBLRecordVisitor(IBLDocument BLDocument, IContextHelper fieldFinder, Dictionary<string, Dictionary<IshItemName, List<int>>> listletItemMap, Dictionary<string, List<IRecSet>> field2RecsetMap)
        {
            this.BLDocument = BLDocument;
            this.contextFinder = fieldFinder;
            this.ListletItemMap = listletItemMap;
            this.Field2RecsetMap = field2RecsetMap;
        }

        public override object VisitField(ICPField field, object context)
        {
            if (!((field as ICPElement).Parent is ICPRecord))
            {
                if ((field as ICPElement).Parent is ICPListEntry)
                {
                    var lkParent = (field as ICPElement).Parent;

                }
                else
                {
                    throw new Exception("obsoleted cp fields " + field.FieldName);
                }
            }

            ICPFieldContainer cpRecord = (field as ICPElement).Parent as ICPFieldContainer;
            foreach (BL.Core.Interface.IRecord record in cpRecord.MappedBLRecords)
            {
                var parentNode = record as BL.Core.Interface.INode;
                var blField = parentNode.GetChild(field.FieldName) as BL.Core.Interface.IField;
                if (blField != null)
                {
                    blField.CPValue = ConvertCPValue2BL(field);
                    // set the BL data path for following wrtier/parser
                    field.BLPath = blField.Parent.FullName;
                    field.BLField = blField;

                    Loger.Debug("Unpacking BLField - " + blField.FullName + " = " + blField.CPValue + " mapped to " + (field as ICPElement).FullName);

                    // track the target BL document object got updated to form a map(BL field <-> IshItem) 
                    // sourece: CP record; target: runtime BL rocord and field
                    Utilities.TrackIshItemBLRecsetMap(cpRecord, blField.Parent as IRecord, 
                        ListletItemMap, ReferenceTracker, null, true); 
                    break;
                }
            }

            return context;
        }

        public override object VisitBlockType(ICPBlockType blk, object context)
        {
            bool findLayout = false;
            foreach (Partition p in context as PartitionCollection)
            {
                foreach (var clt in p.Layouts)
                {
                    if (clt.Name == (blk as ICPElement).Name)
                    {
                        context = clt;
                        findLayout = true;
                        break;
                    }
                }

                if (findLayout)
                    break;
            }

            if (!findLayout)
                throw new Exception("not found block layout");

            Loger.Debug("Start unpacking block type " + (blk as ICPElement).Name);
            return context;
        }

        public override object VisitRecord(ICPRecord record, object context)
        {
            List<BL.Core.Interface.IRecord> blRecList = new List<BL.Core.Interface.IRecord>();
            List<BLRecordDescriptor> descriptorList = null;

            // For List entry \[\d+\], no need to add index when finding the resolver 
            string recNameRefineToFindResoler = CompileUtility.RemoveLastIndex((record as ICPElement).Name);
            FindMappedBLRecsetForCPRecord rsv = contextFinder.FindBLRecordResolver(recNameRefineToFindResoler) as FindMappedBLRecsetForCPRecord;

            string rsolvrName = "ExecuteBLDefaultResolver";
            try
            {
                // Execute the resolver object to find or create the recset, and archive it to the going processed document
                if (rsv != null)
                {
                    rsolvrName = rsv.Method.Name;
                    descriptorList = rsv.Invoke(record, BLDocument);
                }
                else
                {
                    descriptorList = contextFinder.ExecuteBLDefaultResolver(record, BLDocument, Field2RecsetMap);
                }
            }
            catch (Exception ex)
            {
                Loger.Error("CPRecord " + (record as ICPElement).FullName + " resolver " + rsolvrName + " execution failed : " + ex.Message);
                throw;
            }

            // assign record to recset to construct dataflow tree for following CP-BL parser
            foreach (BLRecordDescriptor desc in descriptorList)
            {
                // the descipter may not have valid info, create them here
                if (desc.Recset == null)
                {
                    desc.Recset = CreateAndGetRecset(BLDocument, desc.RecsetPath);
                }

                BL.Core.Interface.IRecord mappedRecord = GetMappedRecord(desc.Recset, desc.Index);

                blRecList.Add(mappedRecord);    // make them to the going processed list
            }

            (record as ICPFieldContainer).MappedBLRecords = blRecList;

            // but we might find nothing, in the source doc while need add a new record in dataflow doc
            // whether or not need add record in dataflow tree; if not, the change tracker module will consider it as OBS
            if ((descriptorList.Count() == 0) && (((IEnumerable<ICPField>)record).Count() != 0))
            {
                Loger.Debug("Unpacking: cannot find BLRecord for block " + (record as ICPElement).FullName);
            }

            // setup the reference relationship for sync or index references
            BLRelationshipSetupForCPRecord cls = contextFinder.FindBLRecordClassifier(recNameRefineToFindResoler) as BLRelationshipSetupForCPRecord;
            if (cls != null)
            {
                string clsName = cls.Method.Name;
                try
                {
                    cls.Invoke(record, blRecList);
                }
                catch (Exception ex)
                {
                    Loger.Error("CPRecord " + (record as ICPElement).FullName + " classifier " + clsName + " execution failed : " + ex.Message);
                    throw;
                }
            }

            // track the recset items which contains record objects or field object,
            // will do two things: 1. remove invalid BLRecset items; 2. form a BLRecset name list for CPWriter
            if ((record as ICPFieldContainer).CPFields.Count() == 0 &&
                (record as ICPFieldContainer).MappedBLRecords.Count() > 0)
            {
                // support List Listlet    
                foreach (BL.Core.Interface.IRecord blRec in (record as ICPFieldContainer).MappedBLRecords)
                {
                    Utilities.TrackIshItemBLRecsetMap(record, blRec, ListletItemMap, ReferenceTracker, 
                        null, true);
                }
            }
            return context;
        }

        public override object VisitListEntry(ICPListEntry entry, object context)
        {
            List<BL.Core.Interface.IRecord> blRecList = new List<BL.Core.Interface.IRecord>();
            List<BLRecordDescriptor> descriptorList = null;

            string entryNameRefineToFindResoler = CompileUtility.RemoveSpecialIndex((entry as ICPElement).Name, @"\[Entry \d+\]");
            FindMappedBLRecsetForCPListEntry rsv = contextFinder.FindBLListEntryResolver(entryNameRefineToFindResoler) as FindMappedBLRecsetForCPListEntry;
            Loger.Debug("CPListEntry " + (entry as ICPElement).FullName + " mapped to: ");

            string rsolvrName = "ExecuteBLDefaultResolver";
            try
            {
                if (rsv != null)
                {
                    rsolvrName = rsv.Method.Name;
                    descriptorList = rsv.Invoke(entry, BLDocument);
                }
                else
                {
                    descriptorList = contextFinder.ExecuteBLDefaultResolver(entry, BLDocument, Field2RecsetMap);
                }
            }
            catch (Exception ex)
            {
                Loger.Error("List entry " + (entry as ICPElement).FullName + " resolver " + rsolvrName + " execution failed : " + ex.Message);
                throw;
            }

            foreach (BLRecordDescriptor desc in descriptorList)
            {
                if (desc.Recset == null)
                {
                    desc.Recset = CreateAndGetRecset(BLDocument, desc.RecsetPath);
                }
                BL.Core.Interface.IRecord mappedRecord = GetMappedRecord(desc.Recset, desc.Index);

                blRecList.Add(mappedRecord);
                Loger.Debug((mappedRecord as BL.Core.Interface.INode).FullName);
            }

            Loger.Debug("----------------------------------");

            (entry as ICPFieldContainer).MappedBLRecords = blRecList;

            // but we might find nothing, in the source doc while need add a new record in dataflow doc
            // whether or not need add record in dataflow tree; if not, the change tracker module will consider it as OBS
            if ((descriptorList.Count() == 0) && (((IEnumerable<ICPField>)entry).Count() != 0))
            {
                Loger.Error("Unpacking: cannot find BLRecord for list entry " + (entry as ICPElement).FullName);
            }

            // setup the reference relationship for sync or index references
            BLRelationshipSetupForCPListEntry cls = contextFinder.FindBLListEntryClassifier(entryNameRefineToFindResoler) as BLRelationshipSetupForCPListEntry;
            if (cls != null)
            {
                string clsName = cls.Method.Name;
                try
                {
                    cls.Invoke(entry, blRecList);
                }
                catch (Exception ex)
                {
                    Loger.Error("List entry " + (entry as ICPElement).FullName + " classifier " + clsName + " execution failed : " + ex.Message);
                    throw;
                }
            }

            return context;
        }

        /// <summary>
        /// Create a recset object and its parent tree if the path is not exist yet
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private IRecSet CreateAndGetRecset(IBLDocument doc, string path)
        {
            IRecSet target = null;
            var nodes = path.Split('/').Skip(1).ToArray();
            string navigatePath = string.Empty;
            foreach (var node in nodes)
            {
                string nodeName = CompileUtility.RemoveIndex(node);
                navigatePath = navigatePath + "/" + nodeName;
                target = doc.Root.GetNode(navigatePath) as IRecSet;
                if (target == null)
                {
                    throw new Exception("recset is null - " + navigatePath);
                }

                // recset's index might be assigned by resolver, we don't need build it
                if (nodeName == node)
                {
                    break;
                }

                int index = CompileUtility.GetIndex(node);

                var p = GetMappedRecord(target, index);

                Loger.Debug("CreateAndGetRecset: Append - " + (target.Last() as BL.Core.Interface.INode).FullName);

                navigatePath = (p as BL.Core.Interface.INode).FullName;
            }

            return target;
        }

        private BL.Core.Interface.IRecord GetMappedRecord(IRecSet recset, int index)
        {
            BL.Core.Interface.IRecord rc = null;
            var append = index - recset.Count() + 1;
            if (append > 0)
            {
                for (int i = 0; i < append; ++i)
                {
                    recset.AppendRecordWoChildSet().CreateRel = BL.Core.Interface.CreateRelationship.PerformanceTuning;      // force create a new record
                }

                Loger.Debug("Append " + append + " Records - " + (recset as BL.Core.Interface.INode).FullName);
            }

            rc = recset[index];

            // track the none-empty recset
            AddNonEmptyRecsetName((rc as BL.Core.Interface.INode).FullName);

            return rc;
        }

        private void AddNonEmptyRecsetName(string name)
        {
            string nameToBeAdded = CompileUtility.RemoveIndex(name);
            if (!NonEmptyRecsetList.Contains(nameToBeAdded))
            {
                NonEmptyRecsetList.Add(nameToBeAdded);
            }
        }

        private bool FindIgnoreIndex(List<string> source, string toFind)
        {
            var s = source.Find(p =>
            {
                return CompileUtility.RemoveIndex(p) == CompileUtility.RemoveIndex(toFind);
            });

            return s != null;
        }

        private object ConvertCPValue2BL(ICPField cpFld)
        {
            FieldLayout fc = (cpFld as ICPElement).Layout as FieldLayout;
            if (fc is ItemReferenceFieldLayout
                && (fc as ItemReferenceFieldLayout).Relationship == ReferenceRelationship.Synchronization)
            {
                return CPRefConst.CPSyncRefField;
            }

            return cpFld.CPValue;
        }
    }

}
