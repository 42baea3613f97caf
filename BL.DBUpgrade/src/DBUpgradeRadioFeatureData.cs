/*
 * Gathers, for one PACType, what a database upgrade needs: the data model release versions from
 * the common repository, the upgrade-set metadata from the PAC repository, and a resolver
 * collection built from assemblies that repository returns. The constructor loads all three once,
 * and every public query reads only that loaded state. Callers can ask for the versions above a
 * source version, the set names affected from a source version, the resolver set requests for a
 * target version, and the resolve methods for one upgrade set. Resolver relationship attributes
 * are turned into request objects carrying same-config and reference mappings.
 */
using BL.DBUpgrade.MetaData;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace BL.DBUpgrade
{
    class DBUpgradeRadioFeatureData
    {
        PACType pacType;
        RepositoryManager pacRepositoryManager;
        List<BLVersion> dataModelVersions;
        DBUpgradeSetsMetaData dbUpgradeSetsMetaData;
        DBResolversCollection resolverCollections;

        public DBUpgradeRadioFeatureData(PACType pacType)
        {
            this.pacType = pacType;

            this.pacRepositoryManager = RFHandlerFactory.Instance().GetRepositoryManager(pacType);

            // InitMetaSets and InitRFResolvers read pacRepositoryManager, so it has to be assigned
            // first; InitDataModelVersion uses the common repository instead.
            InitDataModelVersion();
            InitMetaSets();
            InitRFResolvers();
        }

        private void InitDataModelVersion()
        {
            RepositoryManager commonRepositoryManager = RFHandlerFactory.Instance().GetCommonRepositoryManager();

            string filePath = commonRepositoryManager.RetrieveDataModelReleaseVersionsPath();

            DataModelReleaseVersions dataModelReleaseVersions = commonRepositoryManager.GetResourceData<DataModelReleaseVersions>(filePath);

            // Each version string becomes one BLVersion; duplicate strings stay in the list.
            dataModelVersions = dataModelReleaseVersions.Version.Select(x => new BLVersion(x.Value)).ToList();
        }

        private void InitMetaSets()
        {
            string filePath = pacRepositoryManager.DBUpgradeSetsPath;
            dbUpgradeSetsMetaData = pacRepositoryManager.
                                    GetResourceData<DBUpgradeSetsMetaData>(filePath);
        }

        private void InitRFResolvers()
        {
            List<Assembly> loadedAssemlies = pacRepositoryManager.GetDBUpgradeResolverAssemlies();
            resolverCollections = new DBResolversCollection(loadedAssemlies);

            resolverCollections.Init();
        }

        public List<BLVersion> GetDBUpgradeVersions(BLVersion sourceVersion)
        {
            // The comparison is strict, so the source version itself is left out: with versions
            // 1.0, 2.0 and 3.0 and source 2.0, only 3.0 is returned.
            List<BLVersion> versions = dataModelVersions.Where(x => x > sourceVersion).ToList();
            versions.Sort();

            return versions;
        }

        public List<string> GetDBUpgradeSets(BLVersion sourceVersion)
        {
            // The HashSet removes a name listed under several metadata versions or returned by
            // both metadata and resolvers; the order of the returned list is not defined.
            HashSet<string> sets = new HashSet<string>();

            //add All upgrade sets from meta data
            var metaSets = dbUpgradeSetsMetaData.UpgradeSets.Where(x => new BLVersion(x.Version) > sourceVersion);

            // Only metadata entries whose Version is strictly newer than sourceVersion get here.
            foreach (var item in metaSets)
            {
                foreach (var set in item.Set)
                {
                    sets.Add(set.Value);
                }
            }

            //add from resolver

            var resolverSets = resolverCollections.GetUpgradeSetsName(sourceVersion);

            foreach (var item in resolverSets)
            {
                sets.Add(item);
            }

            return sets.ToList();
        }

        public List<DBUpgradeResolverSetRequest> GetResolverSetRequests(BLVersion toVersion)
        {
            List<DBUpgradeResolverSetRequest> result = new List<DBUpgradeResolverSetRequest>();

            IEnumerable<ResolveSet> resolveSets = resolverCollections.GetResolveSets(toVersion);

            // Every request is stamped with the same toVersion the resolve sets were selected for.
            foreach (var item in resolveSets)
            {
                DBUpgradeResolverSetRequest request = ConvertToRequest(item);
                request.ToVersion = toVersion;
                result.Add(request);
            }

            return result;
        }

        private DBUpgradeResolverSetRequest ConvertToRequest(ResolveSet resolveSet)
        {
            DBUpgradeResolverSetRequest refRequest = new DBUpgradeResolverSetRequest();

            refRequest.MasterSetType = resolveSet.Info.MasterSet;

            // A resolve set without relationships gives a request that carries only its
            // MasterSetType.
            if (resolveSet.Relationships.Any())
            {
                // All same-config attributes merge into one relationship and all reference
                // attributes into another, so a request gets at most two relationships.
                var sameConfigSets = resolveSet.Relationships.Where(x => x is SameConfigSetAttribute);
                if (sameConfigSets.Any())
                {
                    var same = BuildSameConfigRelationship(sameConfigSets);
                    refRequest.Relationship.Add(same);
                }

                var referSets = resolveSet.Relationships.Where(x => x is ReferenceSetAttribute);
                if (referSets.Any())
                {
                    var refer = BuildReferenceRelationship(referSets);
                    refRequest.Relationship.Add(refer);
                }
            }

            return refRequest;
        }

        private DBResolverRelationship BuildSameConfigRelationship(IEnumerable<RelatedSetAttribute> sets)
        {
            var same = new ResolverSameConfigRelationship
            {
                RelatedSets = sets.Select(x => (x as SameConfigSetAttribute).Set).ToList(),
            };

            return same;
        }

        private DBResolverRelationship BuildReferenceRelationship(IEnumerable<RelatedSetAttribute> sets)
        {
            var refer = new ResolverReferRelationship();

            // The typed foreach casts each element; ConvertToRequest passes only
            // ReferenceSetAttribute items.
            foreach (ReferenceSetAttribute refset in sets)
            {
                ReferMapping mapping = new ReferMapping();
                // The key holds the host top set and the value its embedded set.
                mapping.HostSetType = new KeyValuePair<string, string>(refset.HostTopSet, refset.HostEmbedSet);
                mapping.ReferTopSetType = refset.ReferTopSet;
                mapping.ReferField = refset.ReferField;

                refer.ReferMappings.Add(mapping);
            }

            return refer;
        }

        public List<ResolveMethod> GetResolvers(DBUpgradeSet set)
        {
            // Resolvers are looked up by the master set name together with the set's target
            // version.
            return resolverCollections.GetResolvers(set.MasterSet.Name, set.ToVersion);
        }
    }
}
