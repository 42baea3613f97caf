/*
 * Visitor that resets reference fields whose value points at an unavailable selected record or an
 * invalid index.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class ReferRecordResetToDefaultIfUnknownVisitor : Visitor
    {
        public override void VisitField(IField a)
        {
            if (!(a is IRefField)) 
                return;

            BLRefField referCurField = a as BLRefField;

            if (referCurField.isCurValueSelRecodUnAvailable || referCurField.IsCurValueIsInvalidIndex)
            {
                string oldValue = referCurField.Value;
                referCurField.Reset(true);
                // If resetting left the same value, the field is forced to the no-valid-selection
                // key instead, so it never keeps the unknown value.
                if (referCurField.Value == oldValue)
                {
                    referCurField.Value = BLElementsConst.NoValidSelection.Key;
                }
                
            }

        }
    }
}
