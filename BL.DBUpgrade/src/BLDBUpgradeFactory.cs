/*
 * Keeps one upgrade service per PACType and routes each upgrade step to its helper.
 * DBUpgradeFactory creates a DBUpgrade lazily for each PACType and reuses it on later calls. Each
 * DBUpgrade builds its upgrade metadata and set structures once in its constructor, and every
 * method shares them. Version arguments are cut to two parts with Trim before lookups. Resolving a
 * set builds a context from the set, runs every matching resolver against that one context, and
 * then turns the context into save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;

namespace BL.DBUpgrade
{
    public class DBUpgradeFactory
    {
        /// <summary>
        /// Shared by all callers; the lock around it lets concurrent first calls for the same
        /// PACType still produce a single instance.
        /// </summary>
        private static Dictionary<PACType, DBUpgrade> instancesCache = new Dictionary<PACType, DBUpgrade>();
        private static object sync = new object();
        
        public static DBUpgrade Instance(PACType pacType)
        {
            // The lock covers only the lookup and creation, not later use of the returned
            // instance.
            lock (sync)
            {
                if(!instancesCache.ContainsKey(pacType))
                {
                    instancesCache.Add(pacType, new DBUpgrade(pacType));
                }

                return instancesCache[pacType];
            }
        }
    }

    public class DBUpgrade
    {
        private PACType pacType;
        private DBUpgradeRadioFeatureData upgradeData;
        private SetStructures setStructures;

        internal DBUpgrade(PACType pacType)
        {
            this.pacType = pacType;
            this.upgradeData = new DBUpgradeRadioFeatureData(pacType);
            this.setStructures = new SetStructures(pacType);
        }

        public DBUpgradeInfo GetDBUpgradeInfo(BLVersion sourceVersion)
        {
            sourceVersion = sourceVersion.Trim();
            var upgradeVersions = upgradeData.GetDBUpgradeVersions(sourceVersion);
            var sets = upgradeData.GetDBUpgradeSets(sourceVersion);
            return new DBUpgradeInfo { Versions = upgradeVersions, Sets = sets };
        }

        public DBNode InitDBNodeToLatestStruct(DBNode record)
        {
            DBNodeInit dbNodeInit = new DBNodeInit(this.setStructures);
            return dbNodeInit.ToLatestStructure(record);
        }

        public IList<DBUpgradeResolverSetRequest> GetDBUpgradeResolverSetRequests(BLVersion toVersion)
        {
            toVersion = toVersion.Trim();
            return upgradeData.GetResolverSetRequests(toVersion);
        }

        /// <summary>
        /// Returns null when no resolver matches the set, so callers must treat null as "nothing to
        /// save". Resolvers run in the order GetResolvers returns them, and each one sees the
        /// changes made by the ones before it, because they share one context.
        /// </summary>
        public DBResolverSaveData ResolveDBSet(DBUpgradeSet set)
        {
            set.ToVersion = set.ToVersion.Trim();
            var resolveMethods = upgradeData.GetResolvers(set);
            if (resolveMethods.Any())
            {
                var resolverContext = new ResolverConext(set, this.setStructures);
                foreach (var method in resolveMethods)
                {
                    method.Run(resolverContext);
                }

                ResolverSaveDataBuilder saveDataBuilder = new ResolverSaveDataBuilder(resolverContext);
                return saveDataBuilder.Build();
            }

            return null;
        }

        public DocChangedLog GenerateChangedLog(IBLDocument doc)
        {
            DocChangedLogCreator generator = new DocChangedLogCreator(doc);
            return generator.Execute();
        }

        public DBUpgradePreFinalizeData GetDBUpgradeFinalizeChangeData(DBNode set)
        {
            DBNodeFinalize finalizeUpgrader = new DBNodeFinalize(this.setStructures);
            return finalizeUpgrader.GetPreData(set);
        }

        public DBUpgradeFinalizeInfo GetDBUpgradeFinalizeInfo(BLVersion sourceVersion)
        {
            var sets = upgradeData.GetDBUpgradeSets(sourceVersion);
            // Of the upgrade sets for the version, only the top sets are kept.
            sets = sets.Where(x => this.setStructures.IsTopSet(x)).ToList();

            return new DBUpgradeFinalizeInfo { TopSets = sets };
        }

        public void ProcessDBUpgradeSaveData(BLEditSaveDataArg saveData, DBUpgradePreFinalizeData preData)
        {
            DBNodeFinalize dbFinalizeUpgrader = new DBNodeFinalize(this.setStructures);
            dbFinalizeUpgrader.ProcessSaveData(saveData, preData);
        }

        public Configuration UpgradeLegacyConfToLast(PACType pacType, Configuration config, BLVersion currentConfVersion)
        {
            var confUpgrader = new ConfigurationUpgrader(this.pacType, config, currentConfVersion, this);
            return confUpgrader.UpgradeLegacyConfToLast();
        }
    }

    public static class DBUpgradeUtility
    {
        /// <summary>
        /// Builds a new BLVersion from ToString(2) of the inner version and leaves the input object
        /// as it is. Lookups keyed by version therefore use this shortened form.
        /// </summary>
        public static BLVersion Trim(this BLVersion version)
        {
            return new BLVersion(version.version.ToString(2));
        }
    }
}
