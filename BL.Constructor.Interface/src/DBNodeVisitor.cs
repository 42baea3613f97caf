/*
 * Implements IVisitor as a do-nothing base: each Visit method returns null and the record begin
 * and end hooks are empty, so a subclass overrides only the Visit methods it needs. Because
 * Extension.Accept stops descending when a visit returns null, these defaults alone make Accept
 * visit only the root node.
 */
using System;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using BL.Constructor.Interface;

namespace BL.Constructor.Interface
{
    public class DBNodeVisitor : IVisitor,IDisposable
    {
        /// <summary>
        /// Returning null here makes Accept skip the node's children; subclasses return a non-null
        /// context to keep descending.
        /// </summary>
        public virtual object VisitSRecSet(DBNode node, object context)
        {
            return null;
        }

        public virtual object VisitRecSet(DBNode node, object context)
        {
            return null;
        }

        public virtual object VisitRecord(DBNode node, object context)
        {
            return null;
        }

        public virtual object VisitField(DBNode node, object context)
        {
            return null;
        }
  
        /// <summary>
        /// Not virtual, so subclasses cannot override this hook or EndVisitRecord.
        /// </summary>
        public  void BeginVisitRecord(DBNode node, object context)
        {
        }

        public void EndVisitRecord(DBNode node, object context)
        {
        }

        #region Dispose operation
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization keeps the finalizer from calling Dispose(false) again after
            // an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        private bool disposed = false; 

        /// <summary>
        /// Only the first call does any work; later calls return at once because disposed is
        /// already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposed)
            {
                return;
            }
            disposed = true;
        }

        ~DBNodeVisitor()
        {
            Dispose(false);
        }
        #endregion

    }
}
