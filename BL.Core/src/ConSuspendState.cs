/*
 * Constraint-manager state in which validity checks are queued instead of run; Resume installs a
 * fresh ConEnableState on the same manager.
 */
using System;

namespace BL.Core
{
    [Serializable]
    internal class ConSuspendState : AbstractConState
    {
        public ConSuspendState(ConstraintManager cm)
            : base(cm)
        {

        }
        public override void Resume()
        {
            cm.SetState(new ConEnableState(cm));
        }

        public override void WillValidCheck(BLNode node, BLNode tigger)
        {
            cm.Enqueue(node, tigger);
        }
    }
}
