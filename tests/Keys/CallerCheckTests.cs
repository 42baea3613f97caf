/*
 * Checks that ASKLib and MelbeTia accept calls only from assemblies in the program's folder. A
 * small executable compiled into a temp folder calls one library or the other, as chosen by its
 * argument. Run in a fresh application domain based on the program folder, each call must raise
 * SecurityException, while a callback from this test assembly must succeed. Every run gets its own
 * domain, unloaded afterwards, so the libraries' checks run anew each time.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Security;
using ASKLib;
using MelbeTia;
using Microsoft.CSharp;
using Xunit;

namespace Security.Tests.Keys
{
    public class CallerCheckTests
    {
        /// <summary>
        /// The folder that holds ASKLib; it is used as the application base, so the libraries load
        /// from there.
        /// </summary>
        private static readonly string ProgramFolder = Path.GetDirectoryName(typeof(SystemKeyManager).Assembly.Location);

        /// <summary>Runs the action on a new application domain of the program's folder, where ASKLib and MelbeTia
        /// have not run their caller checks yet.</summary>
        private static void InNewDomain(Action<AppDomain> action)
        {
            AppDomain domain = AppDomain.CreateDomain("caller", null, new AppDomainSetup { ApplicationBase = ProgramFolder });
            try
            {
                action(domain);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void OpenKeysAndReader()
        {
            SystemKeyManager.GetInstance();
            new MultiBtnWrapper().CreateButton();
        }

        [Fact]
        public void OnlyAssembliesOfTheProgramFolderMayCall()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                // a program outside bin/ that calls ASKLib or MelbeTia
                string exe = Path.Combine(folder, "Caller.exe");
                // The executable is compiled against the libraries in the program folder but is
                // itself written to the temp folder.
                string[] references = new[] { "ASKLib.dll", "ASK.Interface.dll", "MelbeTia.dll" }.Select(f => Path.Combine(ProgramFolder, f)).ToArray();
                CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(
                    new CompilerParameters(references, exe) { GenerateExecutable = true },
                    "static class Caller { static void Main(string[] args) { if (args[0] == \"ASKLib\") " +
                    "ASKLib.SystemKeyManager.GetInstance(); else new MelbeTia.MultiBtnWrapper().CreateButton(); } }");
                // The build must succeed, or the checks below would fail for a reason unrelated to
                // the caller checks.
                Assert.Empty(built.Errors);

                InNewDomain(d => Assert.Throws<SecurityException>(() => d.ExecuteAssembly(exe, new[] { "ASKLib" })));
                // MelbeTia's refusal arises during type initialization, so the SecurityException
                // arrives as the InnerException of a TypeInitializationException.
                InNewDomain(d => Assert.IsType<SecurityException>(
                    Assert.Throws<TypeInitializationException>(() => d.ExecuteAssembly(exe, new[] { "MelbeTia" })).InnerException));

                // this assembly, in bin/, passes both
                InNewDomain(d => d.DoCallBack(OpenKeysAndReader));
            }
            finally
            {
                // Recursive delete removes the executable together with its folder.
                Directory.Delete(folder, true);
            }
        }
    }
}
