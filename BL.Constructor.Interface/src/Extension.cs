/*
 * Walks DBNode trees with an IVisitor and reads field values in a culture-independent way. Accept
 * dispatches on the node's runtime type, hands each node's returned context to its children, and
 * prunes a subtree when a visit returns null. AcceptInternal walks the whole tree whatever the
 * visits return, passing a null context except from a plain set to its field children.
 * GetFieldValueInvariantCulture switches the current thread to invariant culture around the value
 * read and then restores the saved culture.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;

namespace BL.Constructor.Interface
{
    public static class Extension
    {
        /// <summary>
        /// Accepts the specified VI.
        /// Constructor's visitor 
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="v">The VI.</param>
        /// <param name="context">The context.</param>
        public static void Accept(this DBNode node, IVisitor v, object context = null)
        {
            // Stays null for a null node, which ends the walk at the check below.
            object ctx = null;
            // Fields are leaves: they are visited with the caller's context and their children are
            // not followed.
            if (node is Field)
            {
                v.VisitField(node, context);
                return;
            }
            if (node is Record)
            {
                v.BeginVisitRecord(node, context);
                ctx = v.VisitRecord(node, context);
                // A null result skips the record's children and also its EndVisitRecord, even
                // though BeginVisitRecord has already run.
                if (ctx == null)
                {
                    return;
                }
            }
            else
            {
                // RefSet nodes go to VisitRecSet; any other non-null node is treated as a plain
                // set and goes to VisitSRecSet.
                if(node is RefSet)
                {
                    ctx = v.VisitRecSet(node,context);
                }
                else if(node!=null)
                {
                    ctx = v.VisitSRecSet(node,context);
                }
            }
            if (ctx == null)
            {
                return;
            }
            if(node.ChildNodesList!=null)
            {
                foreach (DBNode child in node.ChildNodesList)
                {
                      // Children receive this node's returned context, not the caller's; for
                      // example, a RefSet holding RefRecords with 0 and 2 children visits only the
                      // second.
                      if(!(child is RefRecord)||child.ChildNodesList.Count!=0)
                      {
                          //We have remove all "0" value records,so we do not take empty reference Record
                          // as a reference record anymore,of this action we have to ignore the null reference
                          // record
                          Accept(child, v, ctx); 
                      }
                }
            }
            if (node is Record)
            {
                // The record's own returned context is passed here, not the context it was called
                // with.
                v.EndVisitRecord(node, ctx);
            }

        }

        public static void AcceptInternal(this DBNode node, IVisitor v)
        {
            // Starts null on every call, so a recursive AcceptInternal never sees its parent's
            // context.
            object context = null;

            if (node is Field)
            {
                v.VisitField(node, context);
                return;
            }
            if (node is Record)
            {
                v.BeginVisitRecord(node, context);
                // The return values of VisitRecord and VisitRecSet are ignored, so children are
                // walked even when these visits return null.
                v.VisitRecord(node, context);
            }
            else
            {
                if(node is RefSet)
                {
                    v.VisitRecSet(node,context);
                }
                else if(node!=null)
                {
                   // Only a plain set's result is kept, and it reaches only that set's direct
                   // Field children.
                   context= v.VisitSRecSet(node,context);
                }
            }

            if (node.ChildNodesList != null)
            {
                foreach (DBNode child in node.ChildNodesList)
                {
                    if (child is Field)
                    {
                        // Field children go through Accept, which visits them with this context;
                        // other children restart AcceptInternal with a null context.
                        Accept(child, v, context);
                    }
                    else
                    {
                        AcceptInternal(child, v);
                    }
                }
            }
            if (node is Record)
            {
                // For a record, context is still null here.
                v.EndVisitRecord(node, context);
            }
        }

        /// <summary>
        /// Gets the field value invariant culture.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns></returns>
        public static string GetFieldValueInvariantCulture(this IField field)
        {
            // The saved culture is restored in finally, so the thread's culture comes back even if
            // GetFieldValue throws.
            System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                object fieldValue = field.GetFieldValue();
                // ToString runs under invariant culture, so a double 1.5 gives "1.5" rather than
                // "1,5"; a null value gives null.
                return fieldValue == null ? null : fieldValue.ToString();
            }
            finally
            {
                //Restore culture
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }
    }
}
