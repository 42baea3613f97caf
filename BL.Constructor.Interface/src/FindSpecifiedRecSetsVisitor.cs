/*
 * Collects, in visit order, each record set whose header name is in the given list, exposed
 * through BLRecsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;

namespace BL.Constructor.Interface
{
    public class FindSpecifiedRecSetsVisitor : Visitor
    {
        /// <summary>
        /// The empty initial list is replaced by the caller's list, which is kept by reference, not
        /// copied.
        /// </summary>
        List<string> _recSetNameLst = new List<string>();

        public FindSpecifiedRecSetsVisitor(List<string> recSetNameLst)
        {
            _recSetNameLst = recSetNameLst;
        }
        private List<IRecSet> _res = new List<IRecSet>();
        public List<IRecSet> BLRecsets
        {
            get { return _res; }
        }
        public override void  VisitRecSetHeader(BL.Core.Interface.IRecSet set)
        {
            if (_recSetNameLst.Contains(set.Name))
                _res.Add(set);
        }
    }
}
