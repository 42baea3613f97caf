/*
 * Visitor that unpacks codeplug data into each visited field through the converter executor, using
 * a shared compile context and skipping common set fields.
 */
using BL.Compile.Service.Callback;
using BL.Core.Interface;
using BL.Utility;

namespace BL.Compile.Service.Visitors
{
    class ConvertCP2BLVisitor : Visitor
    {
        #region Fields

        private CompileContext compileContext;

        #endregion

        #region Constructor

        internal ConvertCP2BLVisitor(CompileContext cpContext)
        {
            this.compileContext = cpContext;
        }

        #endregion
        
        public override void VisitField(IField field)
        {
            if (SetCommonFieldConst.IsCommonField(field.Name)) return;
            // The converter call stack is cleared before each field, so each field's unpacking
            // starts with an empty stack.
            compileContext.ConverterCallStack.Clear();

            ConverterExecutor.Instance.Unpack(field, compileContext);
        }
    }
}
