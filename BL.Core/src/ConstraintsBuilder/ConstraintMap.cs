/*
 * Turns the constraint classes of a set of assemblies into a two-level lookup, set name to host
 * node name to a list of (con type, method info) pairs, which the retrieval methods then query.
 * The whole map is filled in the constructor; nothing else here adds or removes entries, so every
 * query sees the finished map. Each host node of a method gets its own method info, so one method
 * can show up under several nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Core.ConstraintsBuilder
{
    /// <summary>
    /// Builds the constraint map from the static methods of the [ConstraintSettingClass] classes: one ConsMethodInfo
    /// per [HostNode] of a method, with the class's set and level, the [ReferSet] sets (optional ones only in
    /// LstDepSets, the others in both lists), the [Trigger]s, the [ConsException] source and the [ProductCPVersion]
    /// sections.
    /// </summary>
    internal class ConstraintMap : IConstraintMap
    {
        /// <summary>
        /// Keys use the default string comparer, so set and node names match case-sensitively; a
        /// node's list keeps pairs in the order they were added and may hold duplicates.
        /// </summary>
        private readonly Dictionary<string, IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>>> dicSetFieldMethodInfo =
            new Dictionary<string, IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>>>();

        public ConstraintMap(IEnumerable<Assembly> constraintAssemblies)
        {
            foreach (Assembly assembly in constraintAssemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // The class attribute is looked up without inheritance, so a subclass of a
                    // constraint class is only scanned if it carries the attribute itself.
                    var classAttr = type.GetCustomAttributes(typeof(ConstraintSettingClassAttribute), false)
                        .Cast<ConstraintSettingClassAttribute>().FirstOrDefault();
                    if (classAttr != null)
                    {
                        AddClass(type, classAttr);
                    }
                }
            }
        }

        /// <summary>
        /// Hands out the live map rather than a copy, so a caller that changes it changes what
        /// every later query returns.
        /// </summary>
        public IDictionary<string, IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>>> DicSetFieldMethodMethodInfo
        {
            get { return dicSetFieldMethodInfo; }
        }

        private void AddClass(Type type, ConstraintSettingClassAttribute classAttr)
        {
            // Only static methods are read, public or not; instance methods are ignored even if
            // they carry the attributes.
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                var hostNodes = method.GetCustomAttributes(typeof(HostNodeAttribute), true).Cast<HostNodeAttribute>().ToList();
                if (hostNodes.Count == 0)
                {
                    continue;
                }

                var referSets = method.GetCustomAttributes(typeof(ReferSetAttribute), true).Cast<ReferSetAttribute>().ToList();
                // These lists are built once per method, and the same triggers list object is
                // given to every info that method produces.
                var triggers = method.GetCustomAttributes(typeof(TriggerAttribute), true).Cast<TriggerAttribute>()
                    .Select(t => new TriggerData(t.SetName, t.FieldName)).ToList();
                // Only the first exception attribute is taken, looked up without inheritance.
                var consException = method.GetCustomAttributes(typeof(ConsExceptionAttribute), false).Cast<ConsExceptionAttribute>().FirstOrDefault();
                var versions = method.GetCustomAttributes(typeof(ProductCPVersionAttribute), true).Cast<ProductCPVersionAttribute>().ToList();

                foreach (HostNodeAttribute hostNode in hostNodes)
                {
                    // The required sets are the refer sets not marked optional, and the dependency
                    // sets are all of them; for example, sets A and optional B give [A] and [A,
                    // B].
                    var info = new ConsMethodInfo(classAttr.ConLevel,
                        referSets.Where(r => !r.Optional).Select(r => r.SetName).ToList(),
                        referSets.Select(r => r.SetName).ToList(),
                        method, type.Name, classAttr.SetName);
                    info.Overwritable = hostNode.Overwritable;
                    info.RecordPos = hostNode.RecordPos;
                    info.Enforced = hostNode.Enforced;
                    info.EnabledInRMMode = hostNode.EnabledInRMMode;
                    info.EnabledInCPSMode = hostNode.EnabledInCPSMode;
                    if (triggers.Count > 0)
                    {
                        info.TriggerNames = triggers;
                    }
                    if (consException != null)
                    {
                        info.ConstraintExceptionType = consException.Source;
                    }
                    foreach (ProductCPVersionAttribute version in versions)
                    {
                        info.AddProductCPVersionSection(new ProductCPVersionSection { Product = version.Product, Version = version.Version });
                    }

                    // The set comes from the class attribute and the node name from the host node,
                    // so all methods of one class land under the same set.
                    Add(classAttr.SetName, hostNode.FieldName, hostNode.ConType, info);
                }
            }
        }

        private void Add(string setName, string nodeName, string conType, ConsMethodInfo info)
        {
            IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>> fields;
            // Missing levels are created on demand, so the first method for a set or node starts
            // its entry.
            if (!dicSetFieldMethodInfo.TryGetValue(setName, out fields))
            {
                fields = new Dictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>>();
                dicSetFieldMethodInfo.Add(setName, fields);
            }

            IList<KeyValuePair<string, ConsMethodInfo>> list;
            if (!fields.TryGetValue(nodeName, out list))
            {
                list = new List<KeyValuePair<string, ConsMethodInfo>>();
                fields.Add(nodeName, list);
            }

            list.Add(new KeyValuePair<string, ConsMethodInfo>(conType, info));
        }

        /// <summary>
        /// The (con type, method) pairs hosted by that node of that set, or null.
        /// </summary>
        internal IList<KeyValuePair<string, ConsMethodInfo>> Retrieve(string setName, string nodeName)
        {
            IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>> fields;
            IList<KeyValuePair<string, ConsMethodInfo>> list;
            // Null names return null here instead of reaching the dictionary, which would throw on
            // a null key. The stored list itself is returned.
            if (setName != null && nodeName != null && dicSetFieldMethodInfo.TryGetValue(setName, out fields) && fields.TryGetValue(nodeName, out list))
            {
                return list;
            }

            return null;
        }

        public IList<ConsMethodInfo> RetrievePerSetDepMethodInfo(string setName)
        {
            IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>> fields;
            if (!dicSetFieldMethodInfo.TryGetValue(setName, out fields))
            {
                return new List<ConsMethodInfo>();
            }

            // A method hosted on several nodes yields one info per node; grouping by method name
            // keeps only the first one met, so each method appears once. An unknown set gives an
            // empty list, while a null set name makes the lookup throw.
            return fields.Values.SelectMany(l => l.Select(kv => kv.Value))
                .GroupBy(mi => mi.MethodName).Select(g => g.First()).ToList();
        }

        public IList<string> RetrieveSplitLogicData(string setName)
        {
            IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>> fields;
            if (!dicSetFieldMethodInfo.TryGetValue(setName, out fields))
            {
                return new List<string>();
            }

            // Within each node, pairs are grouped by con type, and a group counts only if its
            // methods come from two or more classes. For example, if node Amount with con type X
            // has methods from ClassA and ClassB, the names of both methods are returned, each
            // only once.
            return fields.Values.SelectMany(l => l.GroupBy(kv => kv.Key))
                .Where(g => g.Select(kv => kv.Value.ClassName).Distinct().Count() > 1)
                .SelectMany(g => g.Select(kv => kv.Value.MethodName)).Distinct().ToList();
        }

        public ConsMethodInfo GetConsMethodInfo(string className, string methodName)
        {
            // The whole map is searched, matching the reflected method's own name, not MethodName,
            // and the first match across all sets and nodes is returned, or null if there is none.
            return dicSetFieldMethodInfo.Values.SelectMany(f => f.Values).SelectMany(l => l.Select(kv => kv.Value))
                .FirstOrDefault(mi => mi.ClassName == className && mi.MethodInfo != null && mi.MethodInfo.Name == methodName);
        }
    }
}
