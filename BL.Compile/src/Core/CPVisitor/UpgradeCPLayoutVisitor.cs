/*
 * Fills in CP fields that have no value: each visited field whose CPValue is null gets its default
 * through AssignToDefault and is logged, and fields that already have a value are left as they
 * are.
 */
using BL.Compile.Core.Definitions;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;

namespace BL.Compile.Core.CPVisitor
{
    internal class UpgradeCPLayoutVisitor : CPAVisitor
    {
        public UpgradeCPLayoutVisitor()
        {

        }

        public override object VisitField(ICPField field, object context)
        {
            if(field.CPValue == null)
            {
                field.AssignToDefault();
                Loger.Debug("Assign CP field " + (field as ICPElement).FullName + " to default <" + field.CPValue + ">");
            }
            return context;
        }


  
    }
}
