/*
 * Visitor that packs each visited field into codeplug form through the converter executor. All
 * fields share the one compile context given at construction.
 */
using BL.Compile.Service.Callback;
using BL.Core.Interface;

namespace BL.Compile.Service.Visitors
{
    class ConvertBL2CPVisitor : Visitor
    {
        #region Fields

        private CompileContext compileContext;

        #endregion

        #region Constructor

        internal ConvertBL2CPVisitor(CompileContext cpContext)
        {
            this.compileContext = cpContext;
        }

        #endregion
        
        public override void VisitField(IField field)
        {
            ConverterExecutor.Instance.Pack(field, compileContext);
        }
    }
}
