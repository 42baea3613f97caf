// Stand-in for the outside library AcpUtility: AssemblyValidator, the caller check that ASKLib runs
// before it hands out system keys. Only the program's own assemblies may call: those loaded from the folder that
// holds this library. Any other caller (a dynamic assembly, one loaded from elsewhere) is refused.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;

namespace AcpUtility
{
    public static class AssemblyValidator
    {
        /// <summary>
        /// Checks the assembly that calls this method.
        /// </summary>
        /// <returns>True when the caller is one of the program's own assemblies</returns>
        /// <exception cref="SecurityException">Thrown when the caller is not</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCallerAuthorized()
        {
            Assembly caller = Assembly.GetCallingAssembly();

            if (!IsProgramAssembly(caller))
            {
                throw new SecurityException("Caller is not authorized: " + caller.FullName);
            }

            return true;
        }

        private static bool IsProgramAssembly(Assembly assembly)
        {
            if (assembly == null || assembly.IsDynamic || String.IsNullOrEmpty(assembly.Location))
            {
                return false;
            }

            string callerDir = Path.GetDirectoryName(Path.GetFullPath(assembly.Location));
            string programDir = Path.GetDirectoryName(Path.GetFullPath(typeof(AssemblyValidator).Assembly.Location));

            return String.Equals(callerDir, programDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
