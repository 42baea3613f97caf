/*
 * Collects, in visit order, every visited field that is a ref field flagged GlobalRefer; callers
 * read GlobalRefFields after Accept has finished.
 */
using System;
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Constructor.Service
{
    class FindGlobalRefFieldsVisitor : Visitor, IDisposable
    {
        private IList<IField> _globalRefFields = new List<IField>();

        public IList<IField> GlobalRefFields => _globalRefFields;

        public override void VisitField(IField field)
        {
            if (field is IRefField && (field as IRefField).GlobalRefer)
            {
                _globalRefFields.Add(field);
            }
        }
    }
}
