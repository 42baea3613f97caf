/*
 * Visitor that appends every visited field to a list supplied by the caller, who reads the results
 * directly from it.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Core
{
    internal class GetSubFieldListVisitor : Visitor
    {
        IList<IField> fieldList;

        internal GetSubFieldListVisitor(IList<IField> fieldLst)
        {
            fieldList = fieldLst;
        }

        public override void VisitField(IField a)
        {
            fieldList.Add(a);
        }
        
    }
}
