using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BL.RFHooks;
using BL.Utility;
using Pritatro.Common.CommonLib;

namespace Common.Metadata
{
    /// <summary>
    /// Repository manager which provide all required resource to RepositoryManager
    /// </summary>
    public class CommonRepositoryManager : RepositoryManager
    {
        /// <summary>
        /// The embedded resources' prefix for model tiering
        /// </summary>
        private static string ModelTieringResPrefix = "Common.Metadata.ModelTiering.";

        /// <summary>
        /// The constrain assembly name
        /// </summary>
        private static string ConstraintAssemblyName = "Common.RadioFeatures.Constraints.dll";

        /// <summary>
        /// The embedded resources' prefix for Common.Metadata.CompileData.Settings
        /// </summary>
        private static string FeatureMapResPrefix = "Common.Metadata.CompileData.Settings.";

        /// <summary>
        /// The embedded resources' prefix for Common.Metadata.FieldAttribute
        /// </summary>
        private static string FieldAttributeResPrefix = "Common.Metadata.FieldAttribute.";

        /// <summary>
        /// The folder that scatter db file
        /// </summary>
        private static string DBFileFolderName = "DBFile";

        /// <summary>
        /// ASK field map path
        /// </summary>
        private static string ASKFieldMapPath = "Common.Metadata.ASKFieldMap.CpsToAskFieldMap.xml";

        /// <summary>
        /// Metadata folder
        /// </summary>
        private static string MetadataBaseFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(CommonRepositoryManager)).Location);

        /// <summary>
        /// The constrain assembly path
        /// </summary>
        private static string ConstraintAssemblyPath = Path.Combine(MetadataBaseFolder, ConstraintAssemblyName);

        /// <summary>
        /// The db file folder
        /// </summary>
        private static string DBFileFolder = Path.Combine(MetadataBaseFolder, DBFileFolderName);

        /// <summary>
        /// Data Model Release Versions path
        /// </summary>
        private static string DataModelReleaseVersions = "Common.Metadata.DBUpgrade.DataModelReleaseVersions.xml";

        /// <summary>
        /// The db upgrade sets cache file path
        /// </summary>
        private static string dbUpgradeSetsPath = "Common.Metadata.DBUpgrade.DBUpgradeSets.xml";

        /// <summary>
        /// Geting all constraint assemblies
        /// </summary>
        /// <returns></returns>
        public override List<Assembly> GetConstraintAssemblies()
        {
            // The path is fixed once, at type initialization, from the folder this assembly was
            // loaded from. That works only because MetadataBaseFolder is declared above
            // ConstraintAssemblyPath, since static initializers run in text order. If the file is
            // absent, LoadFrom throws here, not at startup. Each call builds a new one-item list.
            return new List<Assembly>() { Assembly.LoadFrom(ConstraintAssemblyPath) };
        }

        /// <summary>
        /// The common metadata has no compile logic of its own.
        /// </summary>
        public override List<Assembly> GetCompileLogicAssemlies()
        {
            return new List<Assembly>();
        }

        /// <summary>
        /// The common metadata has no read/write logic of its own.
        /// </summary>
        public override List<Assembly> GetCMDBLLSpecialLogicAssemlies()
        {
            return new List<Assembly>();
        }

        /// <summary>
        /// The common metadata has no DB upgrade resolvers of its own.
        /// </summary>
        public override List<Assembly> GetDBUpgradeResolverAssemlies()
        {
            return new List<Assembly>();
        }

        #region model tiering
        /// <summary>
        /// Retrieve model tiering resource prefix
        /// </summary>
        /// <returns></returns>
        public override string RetrieveModelTieringResPrefix()
        {
            // The trailing dot lets callers append a resource file name to form a full manifest
            // name.
            return ModelTieringResPrefix;
        }
        #endregion model tiering

        #region File Operation
        /// <summary>
        /// Get especial embedded resource stream.
        /// </summary>
        /// <param name="resourceName">resource name</param>
        /// <returns>a stream for embedded resource</returns>
        public override StreamReader GetResourceStream(string resourceName)
        {
            // GetType() is the runtime type, so a subclass defined in another assembly reads that
            // assembly's resources, not this one's.
            return EmbeddedResourceManager.GetStreamReader(GetType().Assembly, resourceName);
        }

        /// <summary>
        /// Gets the embedded resource data.
        /// </summary>
        /// <typeparam name="T">the type of the return resource</typeparam>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns></returns>
        public override T GetResourceData<T>(string resourceName)
        {
            // Reads from the same assembly as GetResourceStream, so names must be full manifest
            // names.
            return EmbeddedResourceManager.GetResource<T>(GetType().Assembly, resourceName);
        }

        /// <summary>
        /// Gets a list of embedded resource which belong to  current metadata type
        /// </summary>
        /// <param name="metadataType">MetaData type</param>
        /// <returns>a list of embedded resource which belong to  current metadata type</returns>
        public override List<string> GetManifest(MetaDataType metadataType)
        {
            // Lists resources of the runtime type's assembly, filtered by the given metadata type.
            return GetAllEmbeddedResources(GetType().Assembly, metadataType);
        }
        #endregion File Operation

        #region ASK Conversion
        /// <summary>
        /// Retrieve ISM feature group resource prefix.
        /// </summary>
        /// <returns></returns>
        public override string RetrieveFeatureMapResPrefix()
        {
            // Ends with a dot, like the tiering prefix, so a file name can be appended directly.
            return FeatureMapResPrefix;
        }

        /// <summary>
        /// Retrieve attribute resource prefix.
        /// </summary>
        /// <returns></returns>
        public override string RetrieveAttributeResPrefix()
        {
            return FieldAttributeResPrefix;
        }

        /// <summary>
        /// Retrieve db file folder.
        /// </summary>
        /// <returns></returns>
        public override string RetrieveDBFileFolder()
        {
            // Absolute folder beside this assembly, for example "<assembly folder>\DBFile". It is
            // built once and not checked for existence.
            return DBFileFolder;
        }
        #endregion

        #region Field bandwidth in data model.
        /// <summary>
        /// Retrieve settings resource prefix.
        /// </summary>
        /// <returns></returns>
        public override string RetrieveDataModelSettingsResPrefix()
        {
            return String.Empty;
        }
        #endregion

        #region ASK Field map
        /// <summary>
        /// Retrieve ask field map.
        /// </summary>
        /// <returns></returns>
        public override string RetrieveASKFieldMapPath()
        {
            // This is an embedded manifest resource name, not a file-system path.
            return ASKFieldMapPath;
        }
        #endregion

        #region DBUpgrade
        /// <summary>
        /// Retrieve data model release versions path.
        /// </summary>
        /// <returns></returns>
        public override string RetrieveDataModelReleaseVersionsPath()
        {
            // Embedded manifest resource name, read through GetResourceStream or GetResourceData
            // rather than from disk.
            return DataModelReleaseVersions;
        }

        /// <summary>
        /// The db upgrade sets path
        /// </summary>
        public override string DBUpgradeSetsPath
        {
            // Also a manifest resource name in the DBUpgrade namespace, not a file on disk.
            get { return dbUpgradeSetsPath; }
        }
        #endregion DBUpgrade
    }
}
