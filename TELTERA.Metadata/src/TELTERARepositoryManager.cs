/*
 * Supplies the metadata repository with its plug-in assemblies and resource locations. Static
 * fields resolve every file relative to the folder holding this assembly's loaded file, so the
 * plug-in DLLs and the DBFile folder must sit beside it. The constructor fills each inherited
 * assembly list that is still null. The constraint, compile-logic and CMD logic getters repeat
 * that null check, so a list is loaded once and then reused. Resource reads and manifests use the
 * assembly of the runtime type.
 */
using BL.RFHooks;
using BL.Utility;
using Pritatro.Common.CommonLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace TELTERA.Metadata
{
    public class TELTERARepositoryManager : RepositoryManager
    {

        /// <summary>
        /// Each name here becomes one loaded assembly, added in array order.
        /// </summary>
        static string[] ConstraintAssemblyNames = { "TELTERA.RadioFeatures.Constraints.dll" };
        static string ConverterAssemblyName = "TELTERA.RadioFeatures.CompileLogic.dll";
        static string CMDLogicAssemblyName = "TELTERA.CMDBLL.SpecialLogic.dll";
        static string[] DBUpgradeResolverAssemblyNames = { "TELTERA.RadioFeatures.DBUpgrade.dll" };

        /// <summary>
        /// Each prefix ends with a dot, the separator used in embedded resource names.
        /// </summary>
        static string FeatureMapResPrefix = "TELTERA.Metadata.CompileData.Settings.";
        static string FieldAttributeResPrefix = "TELTERA.Metadata.FieldAttribute.";
        static string DataModelSettingsResPrefix = "TELTERA.Metadata.DBFile.Settings.";

        static string ModelTieringResPrefix = "TELTERA.Metadata.ModelTiering.";

        static string DBFileFolderName = "DBFile";
        static string dbUpgradeSetsPath = "TELTERA.Metadata.DBUpgrade.DBUpgradeSets.xml";

        /// <summary>
        /// Computed once at type initialization: Location is the full path of the loaded file, and
        /// GetDirectoryName strips the file name, leaving the folder.
        /// </summary>
        static string MetadataBaseFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(TELTERARepositoryManager)).Location);
        static string ConverterAssemblyPath = Path.Combine(MetadataBaseFolder, ConverterAssemblyName);
        static string CMDLogicAssemblyPath = Path.Combine(MetadataBaseFolder, CMDLogicAssemblyName);

        static string DBFileFolder = Path.Combine(MetadataBaseFolder, DBFileFolderName);

        /// <summary>
        /// Only a list that is still null is filled, so a list that is already populated is left as
        /// it is. Assembly.LoadFrom throws when a file is missing, and lists assigned before that
        /// point stay assigned.
        /// </summary>
        public TELTERARepositoryManager()
        {
            if (ConstraintAssemblies == null)
            {
                ConstraintAssemblies = new List<Assembly>();
                foreach (string an in ConstraintAssemblyNames)
                {
                    // For example, a base folder of C:\app gives
                    // C:\app\TELTERA.RadioFeatures.Constraints.dll.
                    string assemblyPath = Path.Combine(MetadataBaseFolder, an);
                    ConstraintAssemblies.Add(Assembly.LoadFrom(assemblyPath));
                }
            }

            if (CompileLogicAssemblies == null)
            {
                CompileLogicAssemblies = new List<Assembly>();
                CompileLogicAssemblies.Add(Assembly.LoadFrom(ConverterAssemblyPath));
            }

            if (CMDBLLSpecialLogicAssemblies == null)
            {
                CMDBLLSpecialLogicAssemblies = new List<Assembly>();
                CMDBLLSpecialLogicAssemblies.Add(Assembly.LoadFrom(CMDLogicAssemblyPath));
            }

            if (DBUpgradeResolverAssemlies == null)
            {
                DBUpgradeResolverAssemlies = new List<Assembly>();
                foreach (string an in DBUpgradeResolverAssemblyNames)
                {
                    string assemblyPath = Path.Combine(MetadataBaseFolder, an);
                    DBUpgradeResolverAssemlies.Add(Assembly.LoadFrom(assemblyPath));
                }
            }
        }

        /// <summary>
        /// Repeats the constructor's load so the list is rebuilt if it is null when this is called.
        /// </summary>
        public override List<Assembly> GetConstraintAssemblies()
        {
            if (ConstraintAssemblies == null)
            {
                ConstraintAssemblies = new List<Assembly>();
                foreach (string an in ConstraintAssemblyNames)
                {
                    string assemblyPath = Path.Combine(MetadataBaseFolder, an);
                    ConstraintAssemblies.Add(Assembly.LoadFrom(assemblyPath));
                }
            }

            return ConstraintAssemblies;
        }


        /// <summary>
        /// Loads only the single compile-logic DLL, and only when the list is null.
        /// </summary>
        public override List<Assembly> GetCompileLogicAssemlies()
        {
            if (CompileLogicAssemblies == null)
            {
                CompileLogicAssemblies = new List<Assembly>();
                CompileLogicAssemblies.Add(Assembly.LoadFrom(ConverterAssemblyPath));
            }

            return CompileLogicAssemblies;
        }

        public override List<Assembly> GetCMDBLLSpecialLogicAssemlies()
        {
            if (CMDBLLSpecialLogicAssemblies == null)
            {
                CMDBLLSpecialLogicAssemblies = new List<Assembly>();
                CMDBLLSpecialLogicAssemblies.Add(Assembly.LoadFrom(CMDLogicAssemblyPath));
            }

            return CMDBLLSpecialLogicAssemblies;
        }

        /// <summary>
        /// Returns the list as the constructor left it, because this getter has no load step of its
        /// own.
        /// </summary>
        public override List<Assembly> GetDBUpgradeResolverAssemlies()
        {

            return DBUpgradeResolverAssemlies;
        }

        /// <summary>
        /// this.GetType().Assembly is the assembly of the runtime type, so a subclass defined
        /// elsewhere would read its own resources.
        /// </summary>
        public override StreamReader GetResourceStream(string resourceName)
        {
            return EmbeddedResourceManager.GetStreamReader(this.GetType().Assembly, resourceName);
        }

        public override T GetResourceData<T>(string resourceName)
        {
            return EmbeddedResourceManager.GetResource<T>(this.GetType().Assembly, resourceName);
        }

        /// <summary>
        /// Passes the same assembly the resource getters read from, with the requested metadata
        /// type, to the inherited helper.
        /// </summary>
        public override List<String> GetManifest(MetaDataType metadataType)
        {
            return this.GetAllEmbeddedResources(this.GetType().Assembly, metadataType);
        }

        public override string RetrieveFeatureMapResPrefix()
        {
            return FeatureMapResPrefix;
        }

        public override string RetrieveAttributeResPrefix()
        {
            return FieldAttributeResPrefix;
        }

        public override string RetrieveModelTieringResPrefix()
        {
            return ModelTieringResPrefix;
        }

        /// <summary>
        /// Returns the absolute path built at type initialization, not the bare folder name.
        /// </summary>
        public override string RetrieveDBFileFolder()
        {
            return DBFileFolder;
        }

        /// <summary>
        /// TELTERA radios hold no ASK fields, so there is no ASK field map.
        /// </summary>
        public override string RetrieveASKFieldMapPath()
        {
            return string.Empty;
        }

        public override string RetrieveDataModelSettingsResPrefix()
        {
            return DataModelSettingsResPrefix;
        }

        /// <summary>
        /// The value uses the dotted form of the resource prefixes above, not a file system path.
        /// </summary>
        public override string DBUpgradeSetsPath
        {
            get
            {
                return dbUpgradeSetsPath;
            }
        }
    }
}
