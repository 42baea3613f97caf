/*
 * Runs the operation logic delegates registered under an OperationLogicType name against a BL or
 * CP document. Both entry points build a CallbackIdentifier from the document's product family and
 * codeplug version, fetch the matching delegate list from the cached callback factory and pass it
 * to a document-specific runner. CP logic runs in list order. BL logic is first checked against
 * its declared top sets, sorted by OperationLogicAttribute.Order, and each delegate runs while
 * edits are restricted to its sets.
 */
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Core.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace BL.Compile.Service.Callback
{
    internal class OperationLogicExecutor
    {
        /// <summary>
        /// Per-delegate run plan: the top sets it may edit, the delegate itself and its sort key.
        /// </summary>
        private class OPLogicDesc
        {
            internal List<string> SetNames { get; set; }
            internal Delegate Invoker { get; set; }
            internal int Order { get; set; }
        }

        /// <summary>
        /// One shared executor; it keeps no state between runs.
        /// </summary>
        private static OperationLogicExecutor executor = new OperationLogicExecutor();

        internal static OperationLogicExecutor Instance
        {
            get
            {
                return executor;
            }
        }

        internal void ExecuteCompileLogicForBLDocument(IBLDocument doc, OperationLogicType opLogicType, IFixupService msgSender)
        {
            this.ExecuteCompileLogic<IBLDocument>(doc, opLogicType, doc.ProductLine, doc.CodeplugVersion, msgSender, this.ExecuteLogicListForBLDocument);
        }

        internal void ExecuteCompileLogicForCPDocument(ICPDocument doc, OperationLogicType opLogicType, IFixupService msgSender)
        {
            this.ExecuteCompileLogic<ICPDocument>(doc, opLogicType, doc.ProductFamily, doc.CodeplugVersion, msgSender, this.ExecuteLogicListForCPDocument);
        }

        /// <summary>
        /// The enum value's name is the callback key. A null list means nothing is registered and
        /// the run is skipped silently; exceptions from the logic are traced with the key and
        /// rethrown unchanged.
        /// </summary>
        private void ExecuteCompileLogic<Document>(Document doc, OperationLogicType opLogicType,
            Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily, string CPVersion, IFixupService msgSender, ExecuteLogicList<Document> executor)
        {
            string name = opLogicType.ToString();
            CallbackIdentifier id = new CallbackIdentifier() { ProductFamily = productFamily, CPVersion = CPVersion };
            ICallbackFactory callbackSv = CallbackFactorySingleton.Instance.GetCallbackFacotry(productFamily, CPVersion);
            var logicList = callbackSv.GetOperationLogicCallback<Document>().GetCallbackList(name, id);
            if (logicList == null)
            {
                return;
            }

            try
            {
                if (executor != null)
                {
                    executor(doc, msgSender, logicList);
                }
            }
            catch (Exception ex)
            {
                Trace.Write("Exception thrown in compile " + name + " " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Delegates are invoked in the order the list returned them; any that is not an
        /// OperationLogicFunc&lt;ICPDocument&gt; is skipped.
        /// </summary>
        private void ExecuteLogicListForCPDocument(ICPDocument doc, IFixupService msgSender, List<Delegate> logicList)
        {
            logicList.ForEach(s =>
            {
                var invoker = s as OperationLogicFunc<ICPDocument>;
                if (invoker != null)
                {
                    invoker(doc, msgSender);
                }
            });
        }

        private void ExecuteLogicListForBLDocument(IBLDocument doc, IFixupService msgSender, List<Delegate> logicList)
        {
            List<OPLogicDesc> opLogicDescList = new List<OPLogicDesc>();
            logicList.ForEach(s =>
            {
                var attrs = s.Method.GetCustomAttributes(typeof(UpdatedTopSetAttribute), false) as UpdatedTopSetAttribute[];
                List<string> setNames = new List<string>();
                if (attrs != null)
                {
                    for (int i = 0; i < attrs.Length; i++)
                    {
                        string name = attrs[i].SetName;

                        // A declared set must be a top-level set of this document: an embedded set
                        // aborts the run, and a set the document lacks is only warned about and
                        // left out of the edit restriction.
                        SetExistanceType set = CompileServiceHelper.FindSetByName(doc, name);
                        if (set == SetExistanceType.EmbeddedSet)
                        {
                            throw new Exception("Compile Metadata Validation failed: not top level set - " + name);
                        }
                        else if (set == SetExistanceType.TopSet)
                        {
                            setNames.Add(name);
                        }
                        else
                        {
                            Loger.Warn("Fixup Refer Set do not exist in document: " + name);
                        }
                    }
                }

                int order = 0;
                // Every BL operation logic method must carry OperationLogicAttribute; the first
                // one's Order decides when it runs, and a method without it aborts before any
                // logic executes.
                var opAttrs = s.Method.GetCustomAttributes(typeof(OperationLogicAttribute), false) as OperationLogicAttribute[];
                if (opAttrs != null && opAttrs.Length > 0)
                {
                    order = opAttrs[0].Order;
                }
                else
                {
                    throw new Exception("internal Error");
                }

                opLogicDescList.Add(new OPLogicDesc()
                {
                    SetNames = setNames,
                    Invoker = s,
                    Order = order
                });
            });

            // List.Sort is not stable, so delegates with equal Order have no guaranteed relative
            // order. Example: orders 2, 0, 1 run as 0, 1, 2.
            opLogicDescList.Sort((x, y) => { return x.Order.CompareTo(y.Order); });

            opLogicDescList.ForEach(s =>
            {
                try
                {
                    // Only delegates with at least one existing top set run under restricted
                    // editing; the others run unrestricted.
                    if (s.SetNames != null && s.SetNames.Count() > 0)
                    {
                        (doc as IBLDocumentInternal).BeginRestrictEditOnTopSets(s.SetNames);
                    }

                    var invoker = s.Invoker as OperationLogicFunc<IBLDocument>;
                    if (invoker != null)
                    {
                        invoker(doc, msgSender);
                    }
                }
                finally
                {
                    // The finally block ends the restriction even when the logic throws, so the
                    // next delegate or the caller does not inherit it.
                    if (s.SetNames != null && s.SetNames.Count() > 0)
                    {
                        (doc as IBLDocumentInternal).EndRestrictEditOnTopSets();
                    }
                }
            });
        }

        private void AddSetName(List<string> setNames, string name)
        {
            if (setNames.Contains(name))
            {
                throw new Exception("duplicate fixup for one set");
            }
            setNames.Add(name);
        }
    }
}
