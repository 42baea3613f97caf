/*
 * Splits the byte data that a dynamic-size list holds in its first entry's first field into chunks
 * no larger than the list layout's listlet capacity. It appends one list entry per extra chunk,
 * then lets the base visitor continue with the record. The constructor stores the tracker it is
 * given, and the private helpers classify reference fields by their layout.
 */
using BL.Compile.Interface;
using BL.Compile.Interface.CPElements;
using System;
using System.IO;
using System.Linq;
using BL.Compile.Interface.CPVisitor;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;
using BL.Compile.Interface.CPValue;
using BL.Compile.Core.CPElements;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Fields;
using BL.Core.Interface;
using BL.Compile.Core.Definitions;

namespace BL.Compile.Core.CPVisitor
{
    /* A visitor that splits the dynamic size data of a list into
     * list entries no larger than the listlet capacity.
     */
    class ConvertComplexFieldVisitor : CPAVisitor
    {
        ReferenceTracker ReferenceTracker; // tracker to record the object IshItem -> BLRec/BLField \in SDLXLIFF
        public ConvertComplexFieldVisitor(ReferenceTracker referenceTracker)
        {
            this.ReferenceTracker = referenceTracker;
        }
        public override object BeginVisitRecord(ICPRecord record, object context)
        {
            var listLayout = (record as ICPElement).Layout as ListLayout;
            // Only records whose layout is a dynamic-size ListLayout are split, and such a record
            // must already have at least one list entry holding the data.
            if ((listLayout != null) && (IshItemHelper.IsDynamicSizeData(listLayout)))
            {
                int totalEntryCount = record.CPListEntries.Count();
                var listedetailFld = record.CPListEntries[0].CPFields[0];
                // The bytes are copied into oldData first, so both the new chunks and the later
                // truncation of the first entry slice the same fixed array.
                byte[] oldData = (listedetailFld.CPValue as ByteArrayValue).Data.ToArray();
                int oldSiz = (int)(listedetailFld.CPValue as ByteArrayValue).Data.Length;
                int maxCapacity = listLayout.ListletCapacity;
                int newSiz = maxCapacity;
                int curSiz = maxCapacity;
                // newSiz is the end offset of the bytes already placed: with 250 bytes and
                // capacity 100, new entries get bytes 100–199 and 200–249, and the loop stops at
                // 250.
                while (oldSiz > newSiz)
                {
                    if (oldSiz - newSiz > maxCapacity)
                    {
                        curSiz = maxCapacity;
                    }
                    else
                    {
                        curSiz = oldSiz - newSiz;
                    }
                    var entry = record.AppendOneDefaultListEntry();
                    entry.CPFields[0].CPValue = new ByteArrayValue() { Data = new MemoryStream(oldData, newSiz, curSiz) };
                    newSiz += curSiz;
                }
                // The first entry keeps only its first capacity bytes; data that already fits is
                // left untouched.
                if (oldSiz > maxCapacity)
                {
                    (listedetailFld.CPValue as ByteArrayValue).Data = new MemoryStream(oldData, 0, maxCapacity);
                }
            }
            return base.BeginVisitRecord(record, context);
        }
        private bool IsIndexReference(ICPRefField cpF)
        {
            return (cpF as ICPElement).Layout is IndexReferenceFieldLayout;
        }
        private bool IsSyncReference(ICPField cpF)
        {
            var element = cpF as ICPElement;
            // A field counts as a sync reference only if it is a reference field whose item
            // reference layout has the Synchronization relationship.
            return ((cpF is ICPRefField))
                && (element.Layout is ItemReferenceFieldLayout)
                && ((element.Layout as ItemReferenceFieldLayout).Relationship == ReferenceRelationship.Synchronization);
        }
        private int GetReferIshType(ICPRefField field)
        {
            return ((field as ICPElement).Layout as ItemReferenceFieldLayout).ReferencedIshType.Value;
        }
    }
}
