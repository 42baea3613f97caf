/*
 * Collects operation-logic callbacks for one document type: an attribute counts only when it
 * matches the Document type argument, and GetCallbackList resolves each callback registered under
 * a name for a given identifier.
 */
using System.Collections.Generic;
using BL.Compile.Interface;
using BL.Core.Interface;
using System;

namespace BL.Compile.Service.Callback
{
    internal class OperationLogicCallback<Document> :
        IdentifiedCallback<OperationLogicFunc<Document>, OperationLogicAttribute>
    {
        private Type DOCType = typeof(Document);
        public override bool IsTargetAttribute(OperationLogicAttribute attr)
        {
            return attr.IsTheRightDocument(DOCType);
        }

        /// <summary>
        /// Delegates that resolve to null are dropped, and a later delegate whose method name
        /// equals an earlier one's is skipped even if it belongs to another type; returns an empty
        /// list when nothing is registered under the name.
        /// </summary>
        public virtual List<Delegate> GetCallbackList(string name, CallbackIdentifier cbID)
        {
            List<CallbackWithIdentifier<Delegate>> logicList = GetCallback(name);
            List<Delegate> funcList = new List<Delegate>();

            if (logicList != null)
            {
                logicList.ForEach(s =>
                {
                    Delegate status_logic = s.GetCallback(cbID);
                    if (status_logic != null && 
                        funcList.TrueForAll(m => m.Method.Name != status_logic.Method.Name))
                    {
                        funcList.Add(status_logic);
                    }
                }
                );
            }
            return funcList;
        }
    }
}
