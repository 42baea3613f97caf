/*
 * Visitor that resets fields for two independent reasons. One covers tiered-out fields sensitive
 * to their default value whose default handling check fails, and the other covers non-CPS
 * reference fields.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class ResetToDefaultVisitor : Visitor
    {
        public override void VisitField(IField a)
        {
            // Both steps run in order, so a non-CPS reference field that is also tiered out can be
            // reset twice.
            ResetTieredOutField(a);
            if (a.IsNonCPSField)
            {
                ResetNonCPSFieldSpecial(a);
            }
        }

        private void ResetNonCPSFieldSpecial(IField a)
        {
            if (a.IsNonCPSField)
            {
                if (!(a is IRefField))
                {
                    return;                    
                }
                a.Reset();
            }
        }

        private void ResetTieredOutField(IField a)
        {
            IFieldHelper fh = a as IFieldHelper;            
            if (fh.IsTieredOutAndTieredOutDefaultValueSensitive())
            {
                if (!fh.CheckDefaultValueHandlingIfTieredOut())
                {
                    a.Reset();
                }                
            }            
        }        
    }
}
