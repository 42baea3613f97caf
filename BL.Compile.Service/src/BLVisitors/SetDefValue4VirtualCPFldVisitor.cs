/*
 * Assigns default values to virtual fields during traversal. A field with an entry in the virtual
 * map gets either a per-record default chosen by its record number or the single DefaultValue. The
 * value is written through VirtualCPNodeCreator.SetVirtualFieldValue.
 */
using BL.Compile.Metadata;
using BL.Core.Interface;
using System.Linq;
namespace BL.Compile.Service.BLVisitors
{
    public class SetDefValue4VirtualCPFldVisitor : Visitor
    {
        private VirtualCPFieldMap virtualMap;
        internal SetDefValue4VirtualCPFldVisitor(VirtualCPFieldMap map)
        {
            virtualMap = map;
        }
        public override void VisitField(IField a)
        {
            CPField virtualField = AddVirtualCPNodeVisitor.FindVirtualField(virtualMap, a.RecSet, a.Name);
            if (virtualField != null)
            {
                // The per-record branch needs a non-null holder with at least one record;
                // otherwise DefaultValue is used.
                if (virtualField.DefaultValuePerRecords != null
                    && virtualField.DefaultValuePerRecords.Records.Count() > 0)
                {
                    foreach (Metadata.Record rec in virtualField.DefaultValuePerRecords.Records)
                    {
                        // The list is keyed by embedded record Number, so a duplicate Number makes
                        // Add throw ArgumentException.
                        System.Collections.Generic.SortedList<int, string> defList = new System.Collections.Generic.SortedList<int, string>();
                        foreach (DefaultValueEmbeddedRecord item in rec.DefaultValueEmbeddedRecords)
                        {
                            defList.Add(item.Number, item.Value);
                        }
                        // The field's parent must be an IRecord. For example, with entries 0→"A"
                        // and 1→"B", a field in record 1 gets "B", and a missing number throws
                        // KeyNotFoundException. Each outer record sets the value again, so the
                        // last one's list decides.
                        IRecord iRecord = a.Parent as IRecord;
                        VirtualCPNodeCreator.SetVirtualFieldValue(a, defList[iRecord.RecNum]);
                    }
                }//Normal case
                else
                {
                    VirtualCPNodeCreator.SetVirtualFieldValue(a, virtualField.DefaultValue);
                }
            }
        }
    }
}
