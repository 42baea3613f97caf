/*
 * Two visitors that queue validity checks on nodes depending on named record sets, one used when
 * sets are loaded and one when they are unloaded. Each node whose SensitiveSet contains at least
 * one of the given set names is passed to its constraint manager's WillValidCheck with no trigger
 * node. Both become no-ops when the document's constraint level is CONSTRAINTNONE, which is
 * decided once at construction. The unload visitor also skips nodes whose validateStatus is
 * already true.
 */
using BL.Core.Interface;
using BLL;
using BLL.LchCheckExtension;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.BusinessContracts.Constraints;

namespace BL.Core
{
    class DepSetLoadValidateVisitor : SameOperationVisitor
    {
        IRecSet triggerSet;
        #region
        IList<string> _lstDepSet;
        #endregion
        private bool _checkDepSet = true;
        public DepSetLoadValidateVisitor(IRecSet recSet, IList<string> depSetList)
        {
            triggerSet = recSet;
            _lstDepSet = depSetList;
            if (recSet.DocumentInternal.DocConstraintLevel == BL.Core.Interface.ConstraintLevel.CONSTRAINTNONE)
            {
                _checkDepSet = false;
            }

        }
        protected override void SameOperation(INode node)
        {
            if (_checkDepSet == false)
                return;

            {

                CheckIfNeedToValidate(node);
            }

        }

        private void CheckIfNeedToValidate(INode node)
        {
            BLNode dn = node as BLNode;
            // Nodes without a SensitiveSet depend on no set and are skipped, and an empty
            // depSetList matches nothing.
            if (dn.SensitiveSet == null)
                return;
            bool finded = false;
            foreach (string poentialSet in _lstDepSet)
            {
                if (dn.SensitiveSet.Contains(poentialSet))
                {
                    finded = true;
                    break;
                }
            }
            if (!finded)
                return;
            // A matched node without a constraint manager is never queued.
            if (dn.ConManager != null)
                dn.ConManager.WillValidCheck(dn, null);

        }
    }

    class DepSetLUnoadValidateVisitor : SameOperationVisitor
    {
        IList<string> emSetNames;
        private bool _checkDepSet = true;
        public DepSetLUnoadValidateVisitor(IList<string> checkSetName, IBLDocumentHelper doc)
        {
            
            emSetNames = checkSetName;
            if (doc.DocConstraintLevel == BL.Core.Interface.ConstraintLevel.CONSTRAINTNONE)
            {
                _checkDepSet = false;
            }
        }
        protected override void SameOperation(INode node)
        {
            if (_checkDepSet == false)
                return;
            {

                CheckIfNeedToValidate(node);
            }
        }

        private void CheckIfNeedToValidate(INode node)
        {
            BLNode dn = node as BLNode;
            if (dn.SensitiveSet == null)
                return;
            // Unlike the load visitor, nodes with validateStatus true are left out.
            if (dn.validateStatus)
                return;
            // Lazy query, and Any stops at the first set name found in SensitiveSet.
            var finded = (from emset in emSetNames
                          where dn.SensitiveSet.Contains(emset)
                          select emset);
            if (!finded.Any())
                return;            

            if (dn.ConManager != null)
                dn.ConManager.WillValidCheck(dn, null);
        }
    }
}
