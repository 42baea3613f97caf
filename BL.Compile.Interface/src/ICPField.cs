/*
 * Contract for one field: it pairs a BL field and BL value with a CP value and names its BL path.
 * It accepts a CPAVisitor, copies itself and resets itself to a default.
 */
using BL.Core.Interface;
using BL.Compile.Interface.CPVisitor;

namespace BL.Compile.Interface
{
    public interface ICPField
    {
        ICPDocument CPDocument { get; set; }
        IField BLField { get; set; }
        object BLValue { get; set; }
        string BLPath { get; set; }
        object CPValue { get; set; }
        string FieldName { get; set; }
       
        void Accept(CPAVisitor vt, object context);
        ICPField MakeCopy();
        void AssignToDefault();
    }
}
