/*
 * Clears every non-empty recset whose full name, with indexes removed, is not a substring of any
 * entry in the given name list. It logs whether DelAllRecords actually left the set empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using BL.Compile.Definitions;
using BL.Compile.Interface;



namespace BL.Compile.Core.BLVisitor
{
    /// <summary>
    /// Clears all records of a recset whose path is not contained in the given recset name list.
    /// </summary>
    class RemoveEmptyRecsetVisitor : Visitor
    {
        List<string> RecsetNameList;
        
        internal RemoveEmptyRecsetVisitor(List<string> recsetNameList)
        {
            this.RecsetNameList = recsetNameList;
        }
        
        public override void VisitRecSet(IRecSet set)
        {            
            string blRecsetFullName = CompileUtility.RemoveIndex(set.FullName);

            // The match uses Contains, not equality, so any listed path that merely contains the
            // stripped name keeps the set. Sets that are already empty are never touched or
            // logged.
            if (this.RecsetNameList.FindIndex(s => s.Contains(blRecsetFullName)) == -1 &&
                set.Count() > 0)
            {                
                set.DelAllRecords();

                if (set.Count() == 0)
                {
                    Loger.Debug("Clear recset: " + set.FullName);
                }
                else
                {
                    Loger.Debug("Clear recset failed on " + set.FullName);
                }
            }
        }
    }
}
