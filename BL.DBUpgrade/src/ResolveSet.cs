/*
 * Describes one resolver class: its set attribute, its RelatedSet attributes, and its resolver
 * methods. Methods that create new sets are ordered first. A method counts as a resolver only if
 * it is public and static, carries DBResolverAttribute, takes exactly one IResolverConext and
 * returns void.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BL.DBUpgrade
{
    internal class ResolveSet
    {
        public ResolveSet(DBResolverSetAttribute setInfo,Type resolverType)
        {
            this.Info = setInfo;
            this.Relationships = new List<RelatedSetAttribute>();
            this.InitRelationships(resolverType);
            this.InitResolverMethods(resolverType);
        }
        public DBResolverSetAttribute Info { get; private set; }
        public List<RelatedSetAttribute> Relationships { get; private set; }
        public List<ResolveMethod> Resolvers { get; private set; }
        /// <summary>
        /// if any resolver has new sets
        /// </summary>
        public bool HasNewSetResolver { get; private set; }

        /// <summary>
        /// When the type has no RelatedSet attributes, Relationships stays the empty list made in
        /// the constructor.
        /// </summary>
        private void InitRelationships(Type resolverType)
        {
            object[] relations = resolverType.GetCustomAttributes(typeof(RelatedSetAttribute), true);
            if(relations.Length == 0)
            {
                return;
            }
            this.Relationships = new List<RelatedSetAttribute>(relations.Length);
            foreach(var r in relations)
            {
                this.Relationships.Add(r as RelatedSetAttribute);
            }
        }

        private void InitResolverMethods(Type resolveType)
        {
            // match static method while annotation with DBResolverAttribute and parameters match resolver delegate
            List<MethodInfo> allResolverMethods = resolveType.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(x =>
            {
                return x.GetCustomAttributes(typeof(DBResolverAttribute),true).Length != 0 &&
                x.GetParameters().Select(y => y.ParameterType).SequenceEqual(new Type[] { typeof(IResolverConext) }) &&
                x.ReturnType == typeof(void);
            }).ToList();
            this.Resolvers = allResolverMethods.Select(x => new ResolveMethod(x)).ToList();
            // List.Sort is not stable, so methods with equal HasNewSet may not keep their
            // reflection order.
            Resolvers.Sort(((x, y) => 
            {
                return CompareResolveMethod(x, y);
            }));
            // DBResolversCollection reads this flag to place sets that create new sets ahead of
            // the others.
            this.HasNewSetResolver = this.Resolvers.Any(x => x.HasNewSet);
        }

        private int CompareResolveMethod(ResolveMethod x,ResolveMethod y)
        {
            if(x.HasNewSet != y.HasNewSet)
            {
                // HasNewSet = true will be ahead
                return x.HasNewSet ? -1 : 1;
            }
            return 0;
        }
    }
}
