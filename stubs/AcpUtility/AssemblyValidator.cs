// Stand-in for the outside library AcpUtility: AssemblyValidator, the caller check that ASKLib runs
// before it hands out system keys (TornevanUtility's, which MelbeTia runs, is the same check). It looks at the
// assembly that called into the checked library (ASKLib, MelbeTia): the first frame on the stack outside this
// library, the checked one and the runtime's core library (its frames run static constructors, reflection and
// delegates for their caller). Only the program's own assemblies may call: those loaded from the folder that
// holds this library. Any other caller (a dynamic assembly, one loaded from elsewhere) is refused.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;

namespace AcpUtility
{
    public static class AssemblyValidator
    {
        /// <summary>
        /// Checks the assembly that called into the library that calls this method.
        /// </summary>
        /// <returns>True when that caller is one of the program's own assemblies</returns>
        /// <exception cref="SecurityException">Thrown when it is not</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCallerAuthorized()
        {
            return Check(Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Checks the first assembly on the stack that is neither this library, the checked one nor mscorlib.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool Check(Assembly checkedAssembly)
        {
            Assembly caller = null;
            foreach (StackFrame frame in new StackTrace().GetFrames() ?? new StackFrame[0])
            {
                MethodBase method = frame.GetMethod();
                Assembly assembly = method == null ? null : method.Module.Assembly;
                if (assembly != null && assembly != checkedAssembly && assembly != typeof(AssemblyValidator).Assembly &&
                    assembly != typeof(object).Assembly)
                {
                    caller = assembly;
                    break;
                }
            }

            if (!IsProgramAssembly(caller))
            {
                throw new SecurityException("Caller is not authorized: " + (caller == null ? "none" : caller.FullName));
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
