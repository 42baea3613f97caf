/*
 * Fields whose value is CPValue.NotExist get their default assigned; other fields keep their
 * value, and the context passes back unchanged.
 */
namespace BL.Compile.Engine.CPVisitor
{
    using BL.Compile.Interface;
    using BL.Compile.Interface.CPValue;
    using BL.Compile.Interface.CPVisitor;
    using BL.Compile.Interface.DataContract;

    internal class PrefixCPDocumentVisitor : CPAVisitor
    {
        # region Record
        #region Field
        public override object VisitField(ICPField field, object context)
        {
            if (field.CPValue == CPValue.NotExist)
            {
                field.AssignToDefault();
            }
            
            return context;
        }

        #endregion
        #endregion
    }
}
