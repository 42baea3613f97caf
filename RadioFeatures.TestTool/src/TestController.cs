using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Client.Controller;
using Microsoft.CSharp;
using RadioFeatures.TestTool.UIControls;

namespace RadioFeatures.TestTool
{
    /// <summary>
    /// Runs the constraint test cases on the host's current document. A case is a file (*.case) of C# statements,
    /// one step a line, as the recording writes them (TestUtility calls, node operations); a case passes when all
    /// its steps run without an exception.
    /// </summary>
    public class TestController
    {
        #region private member
        private static readonly TestController instance = new TestController();
        private readonly ObservableCollection<TestResultUiItem> _results = new ObservableCollection<TestResultUiItem>();
        #endregion

        public static TestController Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The result of each case run, last run last.
        /// </summary>
        public ObservableCollection<TestResultUiItem> Results
        {
            get { return _results; }
        }

        #region public method
        /// <summary>
        /// Runs every case of the folder (and its subfolders) and keeps their results.
        /// </summary>
        public void RunCases(string folder)
        {
            _results.Clear();
            foreach (string casePath in Directory.GetFiles(folder, "*.case", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal))
            {
                TestResultUiItem item = new TestResultUiItem { CaseName = Path.GetFileNameWithoutExtension(casePath), CasePath = casePath };
                try
                {
                    RunCase(casePath);
                    item.Passed = true;
                }
                catch (Exception ex)
                {
                    Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    item.Message = inner.Message;
                }
                _results.Add(item);
            }
        }

        /// <summary>
        /// Runs a failed case again, uncaught, so that the step that fails throws where a debugger stops.
        /// </summary>
        public void ReRunFailedCase(string casePath)
        {
            try
            {
                RunCase(casePath);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException ?? ex;
            }
        }

        /// <summary>
        /// Runs one case on the host's current document.
        /// </summary>
        public void RunCase(string casePath)
        {
            IPureUIController host = PureUIControllerSingleTon.Instance;
            if (host != null && host.BLDocument != null)
                TestUtility.ReplaceTestingDocument(host.BLDocument, false);

            MethodInfo run = Compile(File.ReadAllLines(casePath));
            run.Invoke(null, null);
        }
        #endregion

        #region private method
        private static MethodInfo Compile(string[] steps)
        {
            StringBuilder code = new StringBuilder();
            code.AppendLine("using System; using System.Collections.Generic; using System.Linq;");
            code.AppendLine("using BL.Core.Interface; using RadioFeatures.TestTool;");
            code.AppendLine("public static class TestCase { public static void Run() {");
            foreach (string step in steps)
            {
                code.AppendLine(step.Replace("<Code>", string.Empty).Replace("</Code>", string.Empty));
            }
            code.AppendLine("} }");

            CompilerParameters parameters = new CompilerParameters { GenerateInMemory = true };
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location)))
            {
                parameters.ReferencedAssemblies.Add(assembly.Location);
            }

            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults compiled = provider.CompileAssemblyFromSource(parameters, code.ToString());
                if (compiled.Errors.HasErrors)
                {
                    throw new InvalidOperationException("The case does not compile: " + string.Join("; ", compiled.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ErrorText)));
                }
                return compiled.CompiledAssembly.GetType("TestCase").GetMethod("Run");
            }
        }
        #endregion
    }
}
