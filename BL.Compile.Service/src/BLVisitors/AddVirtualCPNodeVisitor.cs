/*
 * Visitors that walk a compiled document's record sets and fields to adjust or inspect them. The
 * main one merges a VirtualCPFieldMap into the tree. When a recset header is visited, it creates
 * the virtual child sets declared under that recset together with their fields, appends default
 * records for virtual sets not in the structure, and adds the virtual CP fields declared for the
 * recset itself. The smaller visitors clear CP values, collect or fix up embedded recsets by
 * version or by min/max count, look up fields or recsets by name, and total record and field
 * counts into fill rates in percent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BL.Core.Interface;
using BL.Compile.Metadata;
using BL.Compile.Interface;
using BL.Compile.Service.Helper;
using BL.Compile.Engine;
using BL.Compile.Function;
using System.Diagnostics;
using BL.Compile.Definitions;
using BL.Utility;
using BL.Constructor.Service;
using BL.Constructor.Interface;
using BL.Constructor.Attribute;
using CPField = BL.Compile.Metadata.CPField;

namespace BL.Compile.Service.BLVisitors
{
    internal class AddVirtualCPNodeVisitor : Visitor
    {
        /// <summary>
        /// Virtual set definitions consulted on every visit; supplied once at construction and not
        /// changed here.
        /// </summary>
        private VirtualCPFieldMap virtualMap;

        internal AddVirtualCPNodeVisitor(VirtualCPFieldMap map)
        {
            virtualMap = map;
        }


        /// <summary>
        /// Records need no work of their own; everything happens per recset header.
        /// </summary>
        public override void VisitRecordHeader(IRecord set)
        {
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            // first validate the virtual map
            ValidateVirtualCPSetting(virtualMap, set);

            // Virtual child sets declared with this recset as parent are created here, when the
            // parent is visited, together with all their CP fields; the product-family filter
            // applied further down is not applied to these fields.
            List<Set> lstDirectVirtualChildSets = FindVirtualChildSetsByParent(virtualMap, set.Name);
            List<IRecSet> newDefRecAndRecsets = new List<IRecSet>();
            foreach (Set childSet in lstDirectVirtualChildSets)
            {
                IRecSet addedRecSet = null;
                IRecSet defRecAndRecs = null;
                // On success defRecAndRecs is set to null so the finally records the new set; if
                // adding a field throws, the half-built set and every set created in earlier
                // iterations are disposed before the exception propagates.
                try
                {
                    defRecAndRecs = VirtualCPNodeCreator.CreateSetForDefRecAndRecs(childSet, set);
                    List<CPField> virtualFields = childSet.CPFields;
                    if (virtualFields != null)
                    {
                        foreach (CPField fld in virtualFields)
                        {
                            VirtualCPNodeCreator.CreateFieldForDefRecAndRecs(fld, defRecAndRecs);
                        }
                    }
                    addedRecSet = defRecAndRecs;
                    defRecAndRecs = null;

                }
                finally
                {
                    if (defRecAndRecs != null)
                    {
                        defRecAndRecs.Dispose();
                        foreach (IRecSet aRecSet in newDefRecAndRecsets)
                        {
                            aRecSet.Dispose();
                        }
                    }
                    else
                    {
                        newDefRecAndRecsets.Add(addedRecSet);
                    }
                }
            }

            // append default records
            if (!CompileUtility.IsRecsetInStructure(set))
            {
                // Each matching virtual definition adds its own count: DefaultRecordNum 3 appends
                // three records without child sets, and two matching definitions with 2 and 3
                // append five.
                foreach (Set childSet in FindVirtualSets(virtualMap, set))
                {
                    if (childSet.DefaultRecordNum > 0)
                    {
                        set.AppendRecordsWoChildSet(childSet.DefaultRecordNum);
                        Trace.WriteLine("Append " + childSet.DefaultRecordNum + " default record for virtual set: " + set.Name);
                    }
                }
            }

            // add cp fields
            List<CPField> cpFields = FindVirtualFields(virtualMap, set);
            if (cpFields != null)
            {
                // check whether it is subset or not
                // if true, the direct parent which define it firstly will add it
                Set parentSet = null;
                // Looks this set up as a virtual child of set.Parent.Parent by name; if the
                // grandparent declares it, the fields were already created when the grandparent
                // was visited, so they are skipped here and not added twice.
                if (CompileHelper.IsNotRootSet(set.Name))
                {
                    parentSet = FindVirtualChildSetByParent(virtualMap, set.Name, set.Parent.Parent.Name);
                }
                if (parentSet == null) // not subset of parent
                {
                    foreach (CPField aField in cpFields)
                    {
                        // Only fields whose ProductFamily is compatible with the document are
                        // created.
                        if (CompileHelper.IsProductFamilyCompatibleWithDoc(aField.ProductFamily, set.Document))
                        {
                            VirtualCPNodeCreator.CreateFieldForDefRecAndRecs(aField, set);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only reports: a non-virtual child set declared in the map under rs but not present in
        /// rs's structure is logged as an error and processing continues; virtual child sets are
        /// not checked because this visitor creates them.
        /// </summary>
        private void ValidateVirtualCPSetting(VirtualCPFieldMap virtualMap, IRecSet rs)
        {
            List<Set> lstChildSets = FindChildSetsByParent(virtualMap, rs.Name);
            foreach (Set aSet in lstChildSets)
            {
                if (!aSet.IsVirtual)
                {
                    // AddVirtualCPNodeVisitor will only add virtual set for it
                    // so the set declared as non-virtual in CPField.xml should be found in structure.xml
                    if (rs.IsNodeInStructure(aSet.Name) == false)
                    {
                        BL.Compile.Definitions.Loger.Error("Virtual CP Field definition error: -" + aSet.Name + "- does not exist in the parent -" + rs.Name + "-");
                    }
                }
            }
        }

        /// <summary>
        /// Matches on ParentSetName only, whether virtual or not; returns an empty list when
        /// nothing matches.
        /// </summary>
        internal static List<Set> FindChildSetsByParent(VirtualCPFieldMap VirtualMap, string name)
        {
            return VirtualMap.SETs.FindAll(delegate(Set s) { return s.ParentSetName == name; });
        }
        internal static List<Set> FindVirtualChildSetsByParent(VirtualCPFieldMap VirtualMap, string name)
        {
            return VirtualMap.SETs.FindAll(delegate (Set s)
            { return s.ParentSetName == name && s.IsVirtual; });
        }

        /// <summary>
        /// Returns the first definition matching all three conditions, or null.
        /// </summary>
        internal static Set FindVirtualChildSetByParent(VirtualCPFieldMap VirtualMap, string setName, string parentName)
        {
            return VirtualMap.SETs.Find(delegate(Set s)
            { return s.ParentSetName == parentName && s.Name == setName && s.IsVirtual; });
        }

        /// <summary>
        /// For a set that CompileHelper.IsNotRootSet does not report as non-root, any virtual
        /// definition with the same name matches regardless of its parent; for other sets the
        /// definition's ParentSetName must equal the name of set.Parent.Parent.
        /// </summary>
        internal static List<Set> FindVirtualSets(VirtualCPFieldMap VirtualMap, IRecSet set)
        {
            bool isUnderRoot = !CompileHelper.IsNotRootSet(set.Name);
            return VirtualMap.SETs.FindAll(delegate(Set s)
            {
                return s.Name == set.Name && s.IsVirtual && (isUnderRoot || (!isUnderRoot && s.ParentSetName == (set.Parent.Parent as IRecSet).Name)) ;
            });
        }

        /// <summary>
        /// Unlike FindVirtualSets, this does not check IsVirtual and uses only the first matching
        /// definition; it returns null when none matches, so callers must check before iterating.
        /// </summary>
        internal static List<CPField> FindVirtualFields(VirtualCPFieldMap VirtualMap, IRecSet set)
        {
            bool isUnderRoot = !CompileHelper.IsNotRootSet(set.Name);
            Set aSet = VirtualMap.SETs.Find (delegate(Set s)
            { return s.Name == set.Name &&
               (isUnderRoot || (!isUnderRoot && s.ParentSetName == (set.Parent.Parent as IRecSet).Name)); 
            });
            if (aSet != null)
                return aSet.CPFields;
            else return null;
        }

        /// <summary>
        /// Returns the first field with the given name whose ProductFamily suits the document, or
        /// null when the set has no definition, no fields or no such field.
        /// </summary>
        internal static CPField FindVirtualField(VirtualCPFieldMap VirtualMap, IRecSet set, string fieldName)
        {
            List<CPField> cpFields = FindVirtualFields(VirtualMap, set);
            if (cpFields != null && cpFields.Count() > 0)
            {
                return cpFields.Find(delegate(CPField s)
                { return s.Name == fieldName &&
                    CompileHelper.IsProductFamilyCompatibleWithDoc(s.ProductFamily, set.Document); });            
            }
            return null;
        }
    }

    internal class CopyVirtualSet2RadioVisitor : Visitor
    {
        public CopyVirtualSet2RadioVisitor()
        {
        }
        public override void VisitField(IField a)
        {
            base.VisitField(a);                       
        }
    }

    /// <summary>
    /// Sets CPValue to null on every visited field, so ConverterExecutor.RequireExecuteUnpack then
    /// takes its no-CP-value branch for them.
    /// </summary>
    internal class ClearCPValueVisitor : Visitor
    {
        public override void VisitField(IField field)
        {
            field.CPValue = null;
        }
    }

    /// <summary>
    /// Only collects; appending records to the collected sets is left to whoever reads
    /// Need2AppendRecordsForNewSet.
    /// </summary>
    internal class AppendRecordsForNewSetVisitor : Visitor
    {
        private List<IRecSet> need2AppendRecordsForNewSet = new List<IRecSet>();
        /// <summary>
        /// if a set's original version is higher than current cp version, the set should be appended once.
        /// </summary>
        public List<IRecSet> Need2AppendRecordsForNewSet
        {
            get { return need2AppendRecordsForNewSet; }
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            if (BLPathHelper.IsEmbeddedRecSet(set))
            {
                string curVer = set.Document.CodeplugVersion;

                // Only embedded recsets are considered; a positive CompareVersion result means the
                // set's OriginalVersion is newer than the document's CodeplugVersion.
                if (GlobalUtility.CompareVersion(set.OriginalVersion, curVer) > 0)
                {
                    need2AppendRecordsForNewSet.Add(set);
                }
            }
        }

    }

    internal class AppendRecordsForLabtoolSetVisitor : Visitor
    {
        public override void VisitRecSetHeader(IRecSet set)
        {
            if (BLPathHelper.IsEmbeddedRecSet(set) && IsNeededtoFixup(set))
            {
                // append/delete records for laptool recsets to meet the lower/upper limit
                int appendNeeded = (int)(set.MinNum - set.TotalNum);
                // For example, MinNum 4 and TotalNum 1 give 3, so three records are appended with
                // child sets.
                if (appendNeeded > 0)
                {
                    set.AppendRecordsWiChildSet(appendNeeded);
                }
                else if ((int)(set.MaxNum - set.TotalNum) < 0)
                {
                    // The iteration count is fixed from the starting totals: MaxNum 5 and TotalNum
                    // 8 start i at -3, so the last record is deleted three times; the TotalNum
                    // guard stops deletion once the set is empty.
                    for (int i = (int)(set.MaxNum - set.TotalNum); i < 0; i++)
                    {
                        if (set.TotalNum > 0)
                            set.DelRecord(set[set.TotalNum - 1]);
                    }
                }                
            }
        }

        /// <summary>
        /// True only when the product line's recset settings list this recset's name among
        /// FixupMinNumInvalidSets; a null or empty list gives false.
        /// </summary>
        internal static bool IsNeededtoFixup(IRecSet recset)
        {
            // should not auto-fixup in CPS-tool, it is only for laptool
            List<FixupSetDesc> setsToFixup = RecsetSetting.GetRecsetSettings(((IBLDocument)recset.Document).ProductLine.Convert()).FixupMinNumInvalidSets;
            if (setsToFixup != null && setsToFixup.Count > 0)
            {
                return setsToFixup.Exists (delegate(FixupSetDesc x)
                    { return x.RecsetName == recset.Name; });
            }
            return false;
        }
    }

    internal class FindFieldVisitor : Visitor
    {
        private string fieldName = string.Empty;
        public IField FoundField{get; set;}

        internal FindFieldVisitor(string fldName)
        {
            fieldName = fldName;
        }
        public override void VisitField(IField a)
        {
            // Keeps the first field with a matching name; later matches in the traversal are
            // ignored.
            if (FoundField == null)
            {
                if (a.Name == fieldName)
                {
                    FoundField = a;
                }
            }
        }
    }

    internal class FindRecsetByNameVisitor : Visitor
    {
        /// <summary>
        /// Every recset with the name is added, in visiting order, so there can be several hits.
        /// </summary>
        public List<IRecSet> FoundRecSets = new List<IRecSet>();

        private string SetName = string.Empty;

        internal FindRecsetByNameVisitor( string setName)
        {
            SetName = setName;
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            if (set.Name == SetName)
            {
                FoundRecSets.Add(set);
            }
        }
    }

    /// <summary>
    /// Totals accumulate over all visited recsets and are never reset by this class.
    /// </summary>
    internal class DocFillRateCalcVisitor : Visitor
    {
        public int actualFieldCount = 0;
        public int maxFieldCount = 0;

        public int actualRecordCount = 0;
        public int maxRecordCount = 0;
        public int FieldRate
        {
            get
            {
                // The result is truncated toward zero: 20 actual of 50 possible fields gives 40,
                // and 1 of 3 gives 33.
                return (int)(((double)actualFieldCount / maxFieldCount) * 100);
            }
        }

        public int RecordRate
        {
            get
            {
                return (int)(((double)actualRecordCount / maxRecordCount) * 100);
            }
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            IRecord defRec = (set as IRecSetInternal).DefRecord;

            this.actualRecordCount += set.Count();
            this.maxRecordCount += (int)set.MaxNum;

            // Field counts scale the definition record's field count by records present and by
            // MaxNum: 5 fields, 4 records and MaxNum 10 add 20 actual and 50 possible fields.
            this.actualFieldCount += defRec.FieldsCollection.Count() * set.Count();
            this.maxFieldCount += defRec.FieldsCollection.Count() * (int)set.MaxNum;

            if (set.MaxNum >= 100)
            {
                Trace.WriteLine(set.FullName + ".MaxNum=" + set.MaxNum);
            }
        }
    }
}
