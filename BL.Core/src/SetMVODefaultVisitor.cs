/*
 * Visitor that marks MVO-dynamic fields to use their MVO default.
 */
using BL.Core.Interface;

namespace BL.Core
{
    class SetMVODefaultVisitor : Visitor
    {
        public override void VisitField(IField a)
        {
            SetMVODynamicFieldsIfMatchDefault(a);

        }
       
        private static void SetMVODynamicFieldsIfMatchDefault(IField a)
        {
            if (a.IsMVODynamic)
            {
                // A field at its default value gets the flag, except that a reference field also
                // needs a prepend value. Otherwise a forced field is first reset with Reset(true)
                // and then flagged.
                if ((a as IFieldHelper).IsCurValueIsDefaultValue)
                {                   
                    if (a is IRefField)
                    {
                        if ((a as IRefField).IsCurValuePrependValue)
                        {
                            a.UseMVODefault = true;
                        }
                    }
                    else
                    {
                        a.UseMVODefault = true;
                    }

                }
                else if (a.IsForceMVODynamic)
                {
                    a.Reset(true);
                    a.UseMVODefault = true;
                }
            }            
        }
    }
}
