/*
 * Visitor that collects every reference field whose InternalValue equals the UUID given at
 * construction, giving Result the fields that point at one record.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Core
{
    internal class RecordReferVisitor : SameOperationVisitor
    {
        IList<IRefField> refFieldList = new List<IRefField>();

        public IList<IRefField> Result
        {
            get { return refFieldList; }
        }

        /// <summary>
        /// Compared with each BLRefField's InternalValue, and the result list grows across visits.
        /// </summary>
        string _foundUUID;

        internal RecordReferVisitor(string recordUUID)
        {
            _foundUUID = recordUUID;
        }

        protected override void SameOperation(INode node)
        {
            if (node is IRefField)
            {
                BLRefField impl = node as BLRefField;
                if (impl.InternalValue == _foundUUID)
                {
                    refFieldList.Add(node as IRefField);
                }
            }
        }
    }
}
