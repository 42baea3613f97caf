/*
 * Locates a product's metadata: the assemblies for constraints, compile logic, CMDBLL special
 * logic and DB upgrade resolvers, plus embedded resources and resource name prefixes. Subclasses
 * supply the abstract lookups. The base maps each MetaDataType to a resource name fragment and
 * filters an assembly's manifest resource names by that fragment.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BL.Utility;

namespace BL.RFHooks
{
    public abstract class RepositoryManager : IRFHandler
    {
        public static string RepoMgrName = "RepositoryManager";

        public string Name { get { return RepoMgrName; } }

        protected List<Assembly> ConstraintAssemblies;
        protected List<Assembly> CompileLogicAssemblies;
        protected List<Assembly> CMDBLLSpecialLogicAssemblies;
        protected List<Assembly> DBUpgradeResolverAssemlies;

        public abstract List<Assembly> GetConstraintAssemblies(); 

        public abstract List<Assembly> GetCompileLogicAssemlies();

        public abstract List<Assembly> GetCMDBLLSpecialLogicAssemlies();

        public abstract List<Assembly> GetDBUpgradeResolverAssemlies();

        public abstract StreamReader GetResourceStream(string resourceName);

        public abstract T GetResourceData<T> (string resourceName)  where T:class;

        public abstract List<string> GetManifest(MetaDataType metadataType);

        public abstract string RetrieveFeatureMapResPrefix();

        public abstract string RetrieveModelTieringResPrefix();

        /// <summary>
        /// The default is a single name built from the model tiering prefix: prefix "P." gives
        /// "P.Fields.xml".
        /// </summary>
        public virtual List<string> GetMTFFieldsResourceNames()
        {
            return new List<string> { this.RetrieveModelTieringResPrefix() + "Fields.xml" };
        }

        /// <summary>
        /// Returns null, not an empty list, so callers must check for null before iterating.
        /// </summary>
        public virtual List<string> GetMTFNewFieldsResourceNames()
        {
            return null;
        }

        /// <summary>
        /// The default empty string stands for no model inheritance resource.
        /// </summary>
        public virtual string GetMTFModelInheritResourcesName()
        {
            return string.Empty;
        }

        public abstract string RetrieveDBFileFolder();

        public abstract string RetrieveAttributeResPrefix();

        public abstract string RetrieveASKFieldMapPath();

        public abstract string DBUpgradeSetsPath { get; }

        public abstract string RetrieveDataModelSettingsResPrefix();

        public virtual string RetrieveDataModelReleaseVersionsPath()
        {
            return string.Empty;
        }
        



        
        /// <summary>
        /// Maps a metadata type to the fragment its embedded resource names contain; CProofLayout
        /// and CPLayout share one fragment, and any unlisted type throws NotSupportedException.
        /// </summary>
        protected string GetMetadataTag(MetaDataType type)
        {
            if (type == MetaDataType.FieldAttribute)
            {
                return "FieldAttribute.";
            }
            else if (type == MetaDataType.CProofLayout || type == MetaDataType.CPLayout)
            {
                return "CompileData.CPLayout.";
            }
            else if (type == MetaDataType.CProofSettings)
            {
                return "CompileData.Settings.";
            }
            else if (type == MetaDataType.ModelTieringFile)
            {
                return "ModelTiering.";
            }
            else if (type == MetaDataType.DBFeatureSet)
            {
                // The trailing dot stops this fragment from matching "DBFile.SetOfRadio." names,
                // since there "Set" is followed by "O", not ".".
                return "DBFile.Set.";
            }
            else if (type == MetaDataType.DBFeatureSetOfRadio)
            {
                return "DBFile.SetOfRadio.";
            }
            else if (type == MetaDataType.DBFeatureSetConfig)
            {
                return "DBFile.Config.";
            }
            else if (type == MetaDataType.DBFeatureSetRadio)
            {
                return "DBFile.Radio.";
            }
            else if (type == MetaDataType.FixedSizeTable)
            {
                return "FixedSizeTable.";
            }
            else if (type == MetaDataType.VarSizedTable)
            {
                return "VarSizedTable.";
            }
            else
            {
                throw new System.NotSupportedException();
            }

        }

        /// <summary>
        /// The fragment may appear anywhere in the name, not only at the start:
        /// "X.CompileData.CPLayout.Y.xml" is returned for CPLayout. An unsupported type throws
        /// before any names are read.
        /// </summary>
        protected List<string> GetAllEmbeddedResources(Assembly assembly, MetaDataType metadataType)
        {
            var tag = GetMetadataTag(metadataType);
            return assembly.GetManifestResourceNames()
                            .Where(t => t.Contains(tag))
                            .ToList();
        }
    }
}
