/*
 * Base visitor for node trees. Every visit method is an empty virtual, so a subclass overrides
 * only the node kinds it handles. The dispose pattern lets subclasses release resources in
 * Dispose(bool), which is called with true from Dispose and with false from the finalizer.
 */
using System;

namespace BL.Core.Interface
{
    public abstract class Visitor : IDisposable
    {
        public virtual void VisitField(IField a) { }
        public virtual void VisitRootNode(INodeSet root) { }
        public virtual void VisitRootNodeHeader(INodeSet root) { }

        public virtual void VisitRecord(IRecord set) { }
        public virtual void VisitRecordHeader(IRecord set) { }

        public virtual void VisitRecSet(IRecSet set) { }
        public virtual void VisitRecSetHeader(IRecSet set) { }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
        ~Visitor()
        {
            this.Dispose(false);
        }

    }
}
