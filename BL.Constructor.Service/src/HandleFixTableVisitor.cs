/*
 * For each visited recset that is a per-fixed-type table, marks as tiered out the records
 * ModelTieringUtility reports. Other recsets, and a null report, are left untouched.
 */
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Core.Interface;
using BL.Constructor.ModelTiering;

namespace BL.Constructor.Service
{
    public class HandleFixTableVisitor : Visitor
    {
        public override void VisitRecSet(IRecSet blRecset)
        {
            if (blRecset.IsPerFixedTypeTable)
            {
                List<IRecord> perIndexRecords = ModelTieringUtility.GetPerIndexTieredOutRecords(blRecset);
                if (perIndexRecords != null)
                {
                    foreach (IRecord rec in perIndexRecords)
                    {
                        rec.TieredOut = true;
                    }
                }
            }
        }
    }
}
