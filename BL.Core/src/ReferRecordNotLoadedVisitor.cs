/*
 * Visitor that sorts reference fields into two lists: those whose current value is an invalid
 * index, and those with no selRecord. Fields holding a prepend value are skipped.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Core
{
    class ReferRecordNotLoadedVisitor : SameOperationVisitor
    {
        IList<IRefField> lstUnloadSelRecordReferFields = new List<IRefField>();
        IList<IRefField> lstInvalidValueReferFields = new List<IRefField>();
        public  IList<IRefField> LstUnloadSelRecordReferFields
        {
            get
            {
                return lstUnloadSelRecordReferFields;
            }

           
        }
        public  IList<IRefField> LstInvalidValueReferFields
        {
            get
            {
                return lstInvalidValueReferFields;
            }

          
        }

        protected override void SameOperation(INode node)
        {

            if (node is BLRefField)
            {
                BLRefField rfF = node as BLRefField;
                if (rfF.IsCurValuePrependValue)
                    return;
                // Checked before selRecord, so a field with an invalid index lands only in the
                // invalid list, never in both.
                if (rfF.IsCurValueIsInvalidIndex)
                {
                    lstInvalidValueReferFields.Add(rfF);
                    return;
                }
                
                
                // Remaining fields with a null selRecord go to the list of fields referring to an
                // unloaded record.
                if (rfF.selRecord == null)
                {
                    lstUnloadSelRecordReferFields.Add(rfF);
                }
            }

        }

    }
}
