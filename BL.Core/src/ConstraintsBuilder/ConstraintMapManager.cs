/*
 * Caches one constraint map per PAC in a single shared instance and builds each map the first time
 * that PAC is asked for. Once built, a map is kept for later calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core.ConstraintsBuilder
{
    /// <summary>
    /// One constraint map per PAC, built on first use from the constraint assemblies that the PAC's repository
    /// manager and the COMMON repository manager load.
    /// </summary>
    public class ConstraintMapManager
    {
        private static readonly ConstraintMapManager _instance = new ConstraintMapManager();

        private readonly Dictionary<PACType, IConstraintMap> maps = new Dictionary<PACType, IConstraintMap>();

        private readonly object lockObj = new object();

        public static ConstraintMapManager Instance
        {
            get { return _instance; }
        }

        public IConstraintMap CurConstraingMap(PACType pac)
        {
            // The lookup and the build share one lock, so a PAC's map is built once; callers for
            // any PAC wait while a map is being built.
            lock (lockObj)
            {
                IConstraintMap map;
                if (!maps.TryGetValue(pac, out map))
                {
                    // Distinct drops any assembly that both repository managers return, so its
                    // classes are not scanned twice and their methods are not added twice to the
                    // map.
                    List<Assembly> assemblies = RFHandlerFactory.Instance().GetRepositoryManager(pac).GetConstraintAssemblies()
                        .Concat(RFHandlerFactory.Instance().GetCommonRepositoryManager().GetConstraintAssemblies())
                        .Distinct().ToList();
                    map = new ConstraintMap(assemblies);
                    maps.Add(pac, map);
                }

                return map;
            }
        }
    }
}
