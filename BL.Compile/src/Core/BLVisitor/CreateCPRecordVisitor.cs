/*
 * Maps each BL record onto one or more CP records or list entries, then copies the record's field
 * values into them. In VisitRecordHeader, the resolver that the context helper returns for the
 * record's parent set yields descriptors. GetMappedRecord grows the CP block or list until each
 * indexed item exists. Each item is marked, tracked in ReferenceTracker and stored in
 * _bl2CPItemMap under the record's full name, and an optional classifier then sorts the items.
 * VisitField looks up its parent record's full name in that map, so a record's header must be
 * visited before its fields or nothing is copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Core.Interface;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.Compile.Definitions;
using BL.Compile.Core.Utility;
using BL.Compile.Core.Compiler;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.CPHandler;


namespace BL.Compile.Core.BLVisitor
{
    /// <summary>
    /// visitor used to create CP Record for each BL Record with resolver and populate data.
    /// The blRecords are mapping to CPRecords via the CPRecord Resolver
    /// </summary>
    class CreateCPRecordVisitor : Visitor
    {
        /// <summary>
        /// Key is the BL record's full name; value is the CP containers its resolver mapped it to.
        /// It is written in VisitRecordHeader and read in VisitField, and a second header with the
        /// same full name replaces the earlier list.
        /// </summary>
        Dictionary<string, List<ICPFieldContainer>> _bl2CPItemMap = new Dictionary<string,List<ICPFieldContainer>>();
        ICPDocument _cpDoc = null;
        IContextHelper _contextFinder = null;
        ICPWriter _cpWriter = null;

        /// <summary>
        /// Collects CP item to BL record pairs through Utilities.TrackIshItemBLRecsetMap so
        /// references can be resolved after the visit.
        /// </summary>
        public ReferenceTracker ReferenceTracker = new ReferenceTracker();

        /// <summary>
        /// These three lists have the same element types, in the same order, as
        /// ResolveBLSplitTargetSetVisitor's constructor parameters. That visitor reads slot i of
        /// each list together, so entries added here must stay aligned across all three.
        /// </summary>
        public List<IField> RelocateFields = new List<IField>();
        public List<IBaseSetLocator> FieldLocators = new List<IBaseSetLocator>();
        public List<FieldHostParam> FieldHostParams = new List<FieldHostParam>();


        /// <summary>
        /// fieldFinder supplies the resolvers and classifiers. cpWriter is used only when it is an
        /// ISHCPWriter, to reach its ISH item handler for reference tracking.
        /// </summary>
        public CreateCPRecordVisitor(ICPDocument cpDoc, IContextHelper fieldFinder, ICPWriter cpWriter)
        {          
            this._cpDoc = cpDoc;
            this._contextFinder = fieldFinder;
            this._cpWriter = cpWriter;
        }
        /// <summary>
        /// populate BL data into mapped CP Record
        /// </summary>
        /// <param name="field"></param>
        public override void VisitField(IField field)
        {
            List<ICPFieldContainer> cpRecList = null;
            // TryGetValue leaves cpRecList null when no header was mapped for the parent record,
            // so fields of unmapped records are skipped.
            _bl2CPItemMap.TryGetValue(field.Parent.FullName, out cpRecList);
            
            if (cpRecList != null)
            {
                foreach (ICPFieldContainer cpRec in cpRecList)
                {
                    //a clone containing all CP rec/listentry items will be created for each bl rec
                    ICPField cpField = cpRec[field.Name];

                    if (cpField != null)
                    {
                        Utilities.CopyBLField2CPField(field, cpField);
                    }
                }
            }                        
        }

        public override void VisitRecSetHeader(IRecSet set) 
        {
        }

        public override void VisitRecSet(IRecSet set) 
        {
        }

        public override void VisitRecordHeader(IRecord set) 
        {                                    
            List<ICPFieldContainer> cpFieldContainers = new List<ICPFieldContainer>();

            //default resolver or customized one, will be executed by this finder or throws exception if not found any
            //visitor only populate specified blRec/listEntry recordset, as there is generatry rule on CPBlock <-> BLRecSet
            FindMappedCPStructureForBLRecord cpRecResolverFinder = _contextFinder.FindCPStructureResolver(set.Parent.Name, IsEmbeddedSet(set)) as FindMappedCPStructureForBLRecord;

            if (cpRecResolverFinder != null)
            {
                List<CPRecordDescriptor> cprds = null;
                // The resolver's method name is read before the call so the error log can name the
                // resolver that failed.
                string resolverName = cpRecResolverFinder.Method.Name;
                try
                {
                    cprds = cpRecResolverFinder(set, this._cpDoc);
                }
                catch (Exception e)
                {
                    Loger.Error("BLRecord " + set.FullName + " resolver " + resolverName + " execution failed : " + e.Message);
                    // Bare throw keeps the original stack trace and stops the visit after logging.
                    throw;
                }

                Loger.Debug(set.FullName + " mapped to: ");

                // cprds must be non-null. An empty list maps the record to nothing, but an empty
                // entry is still stored in the map below.
                foreach (CPRecordDescriptor cprd in cprds)
                {
                    ICPFieldContainer cpItem = GetMappedRecord(cprd);

                    cpFieldContainers.Add(cpItem);

                    Loger.Debug((cpItem as ICPElement).FullName);

                    //mark CP item to bypass false testing on fields/structs completeness
                    cpItem.Marked = true;


                    //param1:cpItem, will be retrieved via CPDocument.GetXXX(name)
                    //param2:BLRecord,unique in BLDoc
                    //track reference for later references resolving
                    IISHItemHandler ishItemHandler = null;                    

                    if(this._cpWriter is ISHCPWriter)
                    {
                        ishItemHandler = (this._cpWriter as ISHCPWriter).IshItemHandler;
                    }

                    // Pairs the CP item with this BL record. The final argument is false on this
                    // path.
                    Utilities.TrackIshItemBLRecsetMap(cpItem, set, null, this.ReferenceTracker, ishItemHandler, false);
                    //list head reference tracking 
                    if (cpItem is ICPListEntry)
                    {
                        // A list entry's parent is the CP record that heads the list. When that
                        // head has no plain fields and the BL set three levels up is not a root
                        // set, the head is tracked against the enclosing BL record
                        // (set.Parent.Parent). References to the enclosing record can then resolve
                        // to the head. This needs set.Parent.Parent.Parent to be non-null.
                        ICPRecord head = (cpItem as ICPListEntry).Parent as ICPRecord;
                        if (head.CPFields.Count() == 0 && CompileHelper.IsNotRootSet(set.Parent.Parent.Parent.Name))
                        {                            
                            Utilities.TrackIshItemBLRecsetMap(head, set.Parent.Parent as IRecord, null, this.ReferenceTracker, ishItemHandler, false);
                        }
                    }
                }

                Loger.Debug("----------------------------------------");                

                // Stored only after every descriptor resolved, so a resolver failure leaves no
                // partial entry for this record.
                this._bl2CPItemMap[set.FullName] = cpFieldContainers;

                //find CP classifier and assign CP records each into related group in cp block
                ClassifyCPStructureByIdentifiers cpRecClassifier = _contextFinder.FindCPStructureClassifier(set.Parent.Name) as ClassifyCPStructureByIdentifiers;

                if (cpRecClassifier != null)
                {
                    string classifierName = cpRecClassifier.Method.Name;

                    //per spec interpretation, all CPListEntry in CPRecord.CPListEntries should be classified
                    foreach (ICPFieldContainer cpFieldCont in cpFieldContainers)
                    {
                        try
                        {
                            // Both branches invoke the same classifier; the record branch only
                            // passes the casted value. Containers that are neither a record nor a
                            // list entry are not classified.
                            if (cpFieldCont is ICPRecord)
                            {
                                cpRecClassifier(set, cpFieldCont as ICPRecord);
                            }
                            else if (cpFieldCont is ICPListEntry)
                            {
                                cpRecClassifier(set, cpFieldCont);
                            }
                        }
                        catch (Exception e)
                        {
                            Loger.Error("BLRecord " + set.FullName + " classifier " + classifierName + 
                                " execution failed : " + e.Message);
                            throw;
                        }
                    }
                }
            }
        }

        public override void VisitRecord(IRecord set) 
        { 
        }

        /// <summary>
        /// Returns the record, or a list entry in it, named by the descriptor, appending default
        /// records or entries so that the index exists. For example, RecIndex 3 on a block holding
        /// 2 records gives needed = 3 - 2 + 1 = 2, so two records are appended and indices 0 to 3
        /// exist. With 5 records already present, needed is at most 0 and nothing is added. Any
        /// negative index throws.
        /// </summary>
        private ICPFieldContainer GetMappedRecord(CPRecordDescriptor cprd)
        {
            ICPFieldContainer cpFieldContainer = null;
            ICPRecord record = null;                 

            if (cprd.RecIndex >= 0)
            {
                int needed = cprd.RecIndex - cprd.BlockType.Count() + 1;
                
                if (needed > 0)
                {
                    cprd.BlockType.AppendDefaultRecords(needed);
                    Loger.Debug("Append CP Records: " + needed + " " + cprd.BlockType.FullName);
                }
            }
            else
            {
                throw new System.Exception("invalid index for " + cprd.BlockType.Name);
            }

            record = cprd.BlockType[cprd.RecIndex];

            // This runs before list-entry growth, so in a list that may not be empty, EntryIndex 0
            // already exists and needs no append.
            AppendDefaultListEntryForNoEmptyList(record);

            if (cprd.IsListEntry)
            {
                if (cprd.EntryIndex >= 0)
                {
                    // Same growth rule as for records. For example, EntryIndex 0 on an empty list
                    // gives needed = 0 - 0 + 1 = 1.
                    int needed = cprd.EntryIndex - record.CPListEntries.Count() + 1;

                    if (needed > 0)
                    {
                        record.AppendDefaultListEntries(needed);
                        Loger.Debug("Append CPListEntries: " + needed + " " + record.FullName);
                    }
                }
                else
                {
                    throw new System.Exception("invalid index for " + cprd.BlockType.Name);
                }
                                
                cpFieldContainer = record.CPListEntries[cprd.EntryIndex];
            }
            else
            {
                cpFieldContainer = record;
            }
            return cpFieldContainer;
        }

        /// <summary>
        /// Checks whether the record belongs to a sub set
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        private bool IsEmbeddedSet(IRecord set)
        {
            // True when the record's parent set has type Sub. This value selects the resolver
            // variant used in VisitRecordHeader.
            return (set.Parent as IRecSet).RecSetType == SetType.Sub;
        }

        /// <summary>
        /// for NotAllowEmptyList, one ListEntry should be created
        /// </summary>
        /// <param name="cpRec"></param>
        private void AppendDefaultListEntryForNoEmptyList(ICPRecord cpRec)
        {
            // Applies only to list layouts whose AllowEmptyList is false. It walks every record in
            // the parent block type, not only cpRec, and gives each empty list exactly one default
            // entry. Lists that already have entries are left as they are, so repeated calls add
            // nothing more.
            ListLayout listLayout = cpRec.Layout as ListLayout; 
            if (listLayout != null && listLayout.AllowEmptyList == false)
            {
                foreach (ICPRecord cprec in cpRec.Parent as ICPBlockType)
                {
                    if (cprec.CPListEntries.Count() == 0)
                    {
                        cprec.AppendOneDefaultListEntry();
                        Loger.Debug("Create one list entry for not-allow-empty list: " + cprec.FullName);
                    }
                }
            }
        }        
    }
}
