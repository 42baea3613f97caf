/*
 * Runs the pack-time internal fixup in construct mode: the document is first marked for packing
 * through the document factory, and only when the global switch is on is the tree walked from its
 * root to append default records for labtool embedded sets.
 */
using BL.Compile.Interface;
using BL.Compile.Service.BLVisitors;
using BL.Core.Interface;
using BL.Core.Service;

namespace BL.Compile.Service.Fixup
{
    internal class PackInternalFixup
    {
        private static PackInternalFixup _self = new PackInternalFixup();

        internal PackInternalFixup() 
        {
        }

        internal static PackInternalFixup Instance
        {
            get { return _self; }
        }

        internal void ExecuteInConstructMode(IBLDocument doc, IFixupService msgSender)
        {
            DocumentFactorySingleTon.Factory.BeginPackDocument((IBLDocument)(doc as IBLDocumentInternal));

            if (CompileGlobalSwitch.WhetherAppendDefaultRecordsForLabtoolEmbeddedSet)
            {
                AppendDefaultRecordsForLabtoolEmbeddedSet(doc, msgSender);
            }
        }

        private void AppendDefaultRecordsForLabtoolEmbeddedSet(IBLDocument doc, IFixupService msgSender)
        {
            using (var v = new AppendRecordsForLabtoolSetVisitor())
            {
                doc.Root.Accept(v);
            }
        }
    }
}
