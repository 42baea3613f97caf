/*
 * Declares the callbacks that Extension.Accept invokes while walking a DBNode tree. The object
 * each Visit returns becomes the context for that node's children, and a null return stops the
 * descent.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Constructor.Interface;

namespace BL.Constructor.Interface
{
    public interface IVisitor
    {
        object VisitSRecSet(DBNode node, object context);

        object VisitRecSet(DBNode node, object context);

        void BeginVisitRecord(DBNode node, object context);

        object VisitRecord(DBNode node, object context);

        void EndVisitRecord(DBNode node, object context);

        object VisitField(DBNode node, object context);
    }
}
