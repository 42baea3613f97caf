/*
 * Fills a recset with empty system-created records up to MaxNum while keeping the total within
 * MaxPoolNum. When the set has a grandparent and a finite pool limit, the count from a
 * CountRecSetRecordsNumVisitor run over the grandparent is added to each check.
 */
using BL.Constructor.Interface;
using BL.Core.Interface;

namespace BL.Constructor.Service
{
    public class CreateMaxConfigurationVisitor : Visitor
    {
        public override void VisitRecSetHeader(IRecSet set)
        {
            int existRecordsCount = 0;
            // Without a grandparent or with an int.MaxValue pool limit, the existing count stays
            // 0.
            if (set.Parent.Parent != null && set.MaxPoolNum != int.MaxValue)
            {
                    using (CountRecSetRecordsNumVisitor visitor = new CountRecSetRecordsNumVisitor(set.Name))
                    {
                        (set.Parent.Parent as IRecSet).Accept(visitor);
                        // A count already above the pool limit means nothing is appended.
                        if (visitor.Count > set.MaxPoolNum)
                        {
                            return;
                        }
                        else
                        {
                            existRecordsCount =  visitor.Count;
                        }
                    }
            }
            // Example: TotalNum 2, MaxNum 5, MaxPoolNum 6, existing count 3. At i=2 the sum 5 is
            // below 6, so one record is appended; at i=3 the sum 6 reaches the limit and the loop
            // stops.
            for (int i = set.TotalNum; i < set.MaxNum; i++)
            {
                if((existRecordsCount+i)>= set.MaxPoolNum)
                {
                    return;
                }
                var r = set.AppendRecordWoChildSet(); //always append empty record
                r.CreateRel = CreateRelationship.System;
            }
        }
    }
}
