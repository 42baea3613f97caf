/*
 * Collects, in visit order, each visited field whose name is in the given list, and exposes the
 * matches through BLFields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;

namespace BL.Constructor.Interface
{
    public class FindSpecifiedFieldsVisitor : Visitor
    {
        private List<string> _fieldNameLst;

        public FindSpecifiedFieldsVisitor(List<string> fieldNameLst)
        {
            _fieldNameLst = fieldNameLst;
        }
        private List<IField> _res = new List<IField>();
        public List<IField> BLFields
        {
            get { return _res; }
        }
        public override void VisitField(BL.Core.Interface.IField field)
        {
            // List.Contains compares names exactly and case-sensitively; a field visited twice is
            // added twice.
            if (_fieldNameLst.Contains(field.Name))
                _res.Add(field);
        }
    }
}
