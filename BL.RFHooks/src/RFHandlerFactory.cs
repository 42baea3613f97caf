/*
 * Creates and caches handler objects listed in an XML configuration embedded in this assembly,
 * keyed by a PAC or product-family string followed by a handler name. One shared instance holds
 * the cache. Each lookup takes a lock, loads the matching entry's assembly from the executing
 * assembly's directory on first use, and returns the cached object cast to the requested type.
 * Compile and logic managers are found differently: the factory scans the assemblies a repository
 * manager reports for the first subclass of the requested type.
 */
using Pritatro.Common.CommonLib;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using BL.Utility;

namespace BL.RFHooks
{
    public class RFHandlerFactory
    {
        /// <summary>
        /// Cache keyed by pac plus name; the shown code only adds entries.
        /// </summary>
        private Dictionary<string, IRFHandler> _rfConfiguratorMap = new Dictionary<string, IRFHandler>();
        /// <summary>
        /// While this is null, every lookup that misses the cache throws.
        /// </summary>
        private RFConfigurator config = EmbeddedResourceManager.GetResource<RFConfigurator>(typeof(RFHandlerFactory).Assembly, RFConfigFileName);
        private static string RFConfigFileName = "BL.RFHooks.RFHandlerConfiguration.xml";
        /// <summary>
        /// Must stay below RFConfigFileName: static fields initialize in textual order, and
        /// constructing this instance reads that name.
        /// </summary>
        private static RFHandlerFactory _instance = new RFHandlerFactory();
        /// <summary>
        /// The same lock is taken again inside AddRFHandlerFactory, which works because Monitor
        /// locks are reentrant.
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// RFHandlerFactory
        /// </summary>
        /// <returns></returns>
        public static RFHandlerFactory Instance()
        {
            return _instance;
        }

        public IRFHandler Get_PacSpecialLogic(PACType pacType)
        {
            // The key becomes the enum name followed by PacSpecialLogic, compared exactly against
            // configName.
            return GetRFHandler<IRFHandler>("PacSpecialLogic", pacType.ToString());
        }

        public IRFHandler Get_RadioDataOperation_PACSpecialHandler(PACType pacType)
        {
            return GetRFHandler<IRFHandler>("SyncSpecialLogic", pacType.ToString());
        }

        public IRFHandler Get_RadioDataOperation_SyncMapHandler(PACType pacType)
        {
            return GetRFHandler<IRFHandler>("SyncMapHandler", pacType.ToString());
        }

        public IRFHandler Get_RadioDataOperation_CE_Creater(PACType pacType)
        {
            return GetRFHandler<IRFHandler>("CECreater", pacType.ToString());
        }

        public RepositoryManager GetCommonRepositoryManager()
        {
            // COMMON selects the entry shared across PAC types.
            return GetRFHandler<RepositoryManager>(RepositoryManager.RepoMgrName, "COMMON");
        }

        public RepositoryManager GetRepositoryManager(ProductFamily productFamily)
        {
            return GetRFHandler<RepositoryManager>(RepositoryManager.RepoMgrName, productFamily.Convert().ToString());
        }

        public RepositoryManager GetRepositoryManager(PACType pacType)
        {
            return GetRFHandler<RepositoryManager>(RepositoryManager.RepoMgrName, pacType.ToString());
        }

        public ConstManager GetConstManager(PACType pacType)
        {
            return GetRFHandler<ConstManager>(ConstManager.ConstMgrName, pacType.ToString());
        }

        public ConstManager GetCommonConstManager()
        {
            return GetRFHandler<ConstManager>(ConstManager.ConstMgrName, "COMMON");
        }

        public CompileManager GetCompileManager(PACType pacType)
        {
            List<Assembly> AssList = GetRepositoryManager(pacType).GetCompileLogicAssemlies();
            // The reported assemblies must contain a CompileManager subclass, since the result is
            // used without a null check.
            CompileManager compileManager =  GetCustomizedManager<CompileManager>(AssList);
            // Both GetRepositoryManager calls return the same cached object.
            compileManager.SetRepositoryManager(GetRepositoryManager(pacType));
            return compileManager;
        }

        public CMDBLLLogicManager GetCMDBLLLogicManager(PACType pacType)
        {
            List<Assembly> AssList = GetRepositoryManager(pacType).GetCMDBLLSpecialLogicAssemlies();
            return GetCustomizedManager<CMDBLLLogicManager>(AssList);
        }

        /// <summary>
        /// Returns a new instance of the first type, in assembly then type order, that derives from
        /// T. T itself never matches because IsSubclassOf excludes it. Returns null when nothing
        /// matches, and nothing is cached.
        /// </summary>
        internal T GetCustomizedManager<T>(List<Assembly> AssList) where T : class, IRFHandler
        {
            T result = null;

            foreach (Assembly ass in AssList)
            {
                foreach (Type t in ass.GetTypes())
                {
                    if (t.IsSubclassOf(typeof(T)))
                    {
                        result = ass.CreateInstance(t.FullName) as T;
                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when the cached object is not a T. Throws KeyNotFoundException when no
        /// config entry matched, since nothing was stored.
        /// </summary>
        internal T GetRFHandler<T>(string name, string pac) where T : class, IRFHandler
        {
            lock (lockObj)
            {
                // Keys join without a separator, so pac COMMON and name X give COMMONX.
                if (!_rfConfiguratorMap.ContainsKey(pac + name))
                {
                    AddRFHandlerFactory(name, pac);
                }

                return _rfConfiguratorMap[pac + name] as T;
            }
        }

        /// <summary>
        /// The first entry whose configName equals pac + name is stored. A later duplicate stops
        /// the scan, but only after its own assembly has been loaded and its class instantiated.
        /// </summary>
        private void AddRFHandlerFactory(string name, string pac)
        {
            try
            {
                lock (lockObj)
                {
                    if (config != null)
                    {
                        foreach (RFConfigItem item in config.RFConfigItemList)
                        {
                            if (string.Compare(item.configName, pac + name, StringComparison.Ordinal) == 0)
                            {
                                // GetType returns null for an unknown class name, and
                                // Activator.CreateInstance then throws ArgumentNullException. A
                                // type that does not implement IRFHandler is stored as null.
                                IRFHandler factory = Activator.CreateInstance(Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), item.assemblyName)).GetType(item.className)) as IRFHandler;
                                // add the custom plugin
                                if (_rfConfiguratorMap.ContainsKey(item.configName))
                                {
                                    break;
                                }

                                _rfConfiguratorMap[item.configName] = factory;
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("load rf config failed");
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, keeping the original stack trace.
                throw;
            }
        }
    }
}
