/*
 * Finds resolver classes marked with DBResolverSetAttribute in the given assemblies. It then
 * answers which sets need upgrading and which resolvers run for a target version. Init must be
 * called before any query; it registers one ResolveSet per attributed type, keyed by the attribute
 * instance. Each query parses the attributes' ToVersion strings into BLVersion for comparison.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BL.DBUpgrade
{
    internal class DBResolversCollection
    {
        private IList<Assembly> resolversAssemblies;
        /// <summary>
        /// Keyed by attribute instance, so two types with the same master set and version stay
        /// separate entries; GetResolvers returns whichever it meets first.
        /// </summary>
        private Dictionary<DBResolverSetAttribute, ResolveSet> allResolveSets = new Dictionary<DBResolverSetAttribute, ResolveSet>();

        public DBResolversCollection(IList<Assembly> resolversAssemblies)
        {
            this.resolversAssemblies = resolversAssemblies;
        }

        public void Init()
        {
            foreach(var assembly in this.resolversAssemblies)
            {
                InitFromAssembly(assembly);
            }
        }

        /// <summary>
        /// Looks at every type in the assembly with inherited attribute lookup; types without the
        /// resolver-set attribute are skipped.
        /// </summary>
        private void InitFromAssembly(Assembly assembly)
        {
            foreach(Type type in assembly.GetTypes())
            {
                DBResolverSetAttribute info = type.GetCustomAttribute(typeof(DBResolverSetAttribute),true) as DBResolverSetAttribute;
                if(info != null)
                {
                    allResolveSets.Add(info,new ResolveSet(info,type));
                }
            }
        }

        /// <summary>
        /// Returns the distinct master sets of resolver sets whose target version is strictly newer
        /// than the source; a set targeting the source version itself is excluded.
        /// </summary>
        public List<string> GetUpgradeSetsName(BLVersion sourceVersion)
        {
            HashSet<string> result = new HashSet<string>();
            foreach(var attr in allResolveSets.Keys)
            {
                if(new BLVersion(attr.ToVersion) > sourceVersion) { result.Add(attr.MasterSet); }
            }
            return result.ToList();
        }

        /// <summary>
        /// Keeps only the sets whose target equals toVersion, then orders them with
        /// SortByNewSetsRelation.
        /// </summary>
        public List<ResolveSet> GetResolveSets(BLVersion toVersion)
        {
            List<ResolveSet> result = new List<ResolveSet>();
            foreach(var item in allResolveSets)
            {
                if(new BLVersion(item.Key.ToVersion) == toVersion)
                {
                    result.Add(item.Value);
                }
            }
            SortByNewSetsRelation(result);
            return result;
        }

        private void SortByNewSetsRelation(List<ResolveSet> resolverSets)
        {
            HashSet<string> newSetsHash = GetAllNewSets(resolverSets);
            resolverSets.Sort((x, y) => 
            {
                return ResolverSetCompare(x, y, newSetsHash);
            });
        }

        /// <summary>
        /// Sets with a resolver that creates new sets come first. Among the rest, a set whose
        /// master set is created by some resolver comes after one whose master set is not. For
        /// example, with A creating "N", B mastering "N" and C unrelated, the order is A, then C,
        /// then B.
        /// </summary>
        private int ResolverSetCompare(ResolveSet x,ResolveSet y,HashSet<string> newSets)
        {
            if(x.HasNewSetResolver != y.HasNewSetResolver)
            {
                return x.HasNewSetResolver ? -1 : 1;
            }
            if (x.HasNewSetResolver) { return 0; }
            bool isXNewSetHost = newSets.Contains(x.Info.MasterSet);
            bool isYNewSetHost = newSets.Contains(y.Info.MasterSet);
            if (isXNewSetHost == isYNewSetHost) { return 0; }
            return isXNewSetHost ? 1 : -1;
        }

        /// <summary>
        /// The union of the NewSets of every resolver in the given sets.
        /// </summary>
        private HashSet<string> GetAllNewSets(List<ResolveSet> resolverSets)
        {
            HashSet<string> newSets = new HashSet<string>();
            foreach(var item in resolverSets)
            {
                foreach(var method in item.Resolvers)
                {
                    foreach(var set in method.NewSets)
                    {
                        newSets.Add(set);
                    }
                }
            }
            return newSets;
        }

        /// <summary>
        /// Returns the resolvers of the first entry matching both master set and version. When
        /// nothing matches, FirstOrDefault gives a default pair with a null key, so an empty list
        /// is returned.
        /// </summary>
        public List<ResolveMethod> GetResolvers(string masterSet,BLVersion toVersion)
        {
            var result = this.allResolveSets.FirstOrDefault(x => x.Key.MasterSet == masterSet && new BLVersion(x.Key.ToVersion) == toVersion);
            if(result.Key != null)
            {
                return result.Value.Resolvers;
            }
            return new List<ResolveMethod>();
        }
    }
}
