// Stand-in for the outside library TornevanUtility: AssemblyValidator, the caller check that MelbeTia runs
// before it drives an iButton. It is AcpUtility's check under another name, so it lives in this assembly.
using System.Reflection;
using System.Runtime.CompilerServices;

namespace TornevanUtility
{
    public static class AssemblyValidator
    {
        /// <summary>
        /// Checks the assembly that called into the library that calls this method (see AcpUtility.AssemblyValidator).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCallerAuthorized()
        {
            return AcpUtility.AssemblyValidator.Check(Assembly.GetCallingAssembly());
        }
    }
}
