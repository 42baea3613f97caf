/*
 * Chooses the CP writer for a pack: the context helper's customized writer for the product family,
 * or, when that returns null, an ISHCPWriter built from the context.
 */
using BL.Compile.Core.Interface;
using BL.Compile.Interface;
using BL.Compile.Interface.DataContract;

namespace BL.Compile.Core.CPHandler
{
    internal class CPWriterFactory
    {
        public static ICPWriter CreateCPWriter(PackUnpackContext context, IContextHelper contextHelper, Utility.LogHelper logHelper)
        {
            var cpWriter = contextHelper.CreateCustomizedCPWriter(context.productFamily, new CPWriterContext
            {
                IOProviders = context.ioProviders,
            });

            if (cpWriter == null)
            {
                // Only this fallback writer is given logHelper; a customized writer is returned as
                // it comes.
                cpWriter = new ISHCPWriter(context);
                ((ISHCPWriter) cpWriter).logHelper = logHelper;
            }

            return cpWriter;
        }
    }
}
