/*
 * Exposes one shared CompileService, created once, through the static Instance property.
 */
using BL.Compile.Interface;

namespace BL.Compile.Service
{
    public static class CompileServiceSingleton
    {
        private static readonly ICompileService _instance = new CompileService();

        public static ICompileService Instance => _instance;
    }
}
