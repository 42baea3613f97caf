/*
 * Collects every recset the walk visits, in visit order, into a list that is exposed directly and
 * never cleared.
 */
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Core.Interface;

namespace BL.Constructor.Service
{
    public class FindChildRecsetVisitor : Visitor
    {
        
        private List<IRecSet> childRecsets = new List<IRecSet>();
        public List<IRecSet> ChildRecsets
        {
            get
            {
                return childRecsets; 
            }
        }
        public override void VisitRecSet(IRecSet set)
        { 
            childRecsets.Add(set);
        }
    }
}
