using System;

namespace BL.Compile.Interface.CPVisitor
{
    /// <summary>
    /// The CPAVisitor class, CPADocumentVisitor will use it to visit the whole codeplug
    /// </summary>
    public abstract class CPAVisitor : IDisposable
    {
        /// <summary>
        /// visit field.
        /// </summary>
        /// <param name="field">field object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object VisitField(ICPField field, object context)
        {
            // Every hook returns context unchanged, so a subclass overrides only the hooks it
            // needs. The others hand back the caller's context as is.
            return context;
        }

        /// <summary>
        /// visit record begin
        /// </summary>
        /// <param name="record">record object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object BeginVisitRecord(ICPRecord record, object context)
        {
            return context;
        }

        /// <summary>
        /// visit record.
        /// </summary>
        /// <param name="record">An ICPRecord object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object VisitRecord(ICPRecord record, object context)
        {
            return context;
        }

        /// <summary>
        /// visit record son field end
        /// </summary>
        /// <param name="record">An ICPRecord object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object EndVisitRecordFields(ICPRecord record, object context)
        {
            return context;
        }

        /// <summary>
        /// visit record end
        /// </summary>
        /// <param name="record">An ICPRecord object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object EndVisitRecord(ICPRecord record, object context)
        {
            return context;
        }

        /// <summary>
        /// visit block
        /// </summary>
        /// <param name="blk">An ICPBlockType object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object VisitBlockType(ICPBlockType blk, object context)
        {
            return context;
        }

        /// <summary>
        /// visit block end
        /// </summary>
        /// <param name="blk">An ICPBlockType object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object EndVisitBlockType(ICPBlockType blk, object context)
        {
            return context;
        }

        /// <summary>
        /// visit list entry.
        /// </summary>
        /// <param name="entry">An ICPListEntry object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object BeginVisitListEntry(ICPListEntry entry, object context)
        {
            return context;
        }

        /// <summary>
        /// visit list entry.
        /// </summary>
        /// <param name="entry">An ICPListEntry object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object VisitListEntry(ICPListEntry entry, object context)
        {
            return context;
        }

        /// <summary>
        /// visit list entry end.
        /// </summary>
        /// <param name="entry">An ICPListEntry object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object EndVisitListEntry(ICPListEntry entry, object context)
        {
            return context;
        }

        /// <summary>
        /// visit document
        /// </summary>
        /// <param name="cPDocument">An ICPDocument object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object VisitDocument(ICPDocument cPDocument, object context)
        {
            return context;
        }

        /// <summary>
        /// visit document end
        /// </summary>
        /// <param name="cPDocument">An ICPDocument object.</param>
        /// <param name="context">user object.</param>
        /// <returns></returns>
        public virtual object EndVisitDocument(ICPDocument cPDocument, object context)
        {
            return context;}


        /// <summary>
        /// dispose the object.
        /// </summary>
        public void Dispose()
        {
            // Runs cleanup with disposing true, then suppresses the finalizer so cleanup does not
            // run a second time from it.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overrides should release managed resources only when disposing is true. When it is
        /// false, the call comes from the finalizer and other managed objects may already be
        /// finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Fallback for visitors that are never disposed; it calls Dispose(false).
        /// FindCPBlockTypeDescriptorVisitor is used in a using block, so Dispose runs when each
        /// walk ends.
        /// </summary>
        ~CPAVisitor()
        {
            Dispose(false);
        }
    }
}
