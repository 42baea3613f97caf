/*
 * Owns the callback registries and the assemblies they are built from. The constructor first
 * collects assemblies: the interface DLL next to this assembly, the executing assembly, then the
 * PAC assemblies passed in. It then registers ten callback objects, has each one scan every
 * assembly and load its configuration, and finally clears FirstInit. Lookups find a callback by
 * the type it reports as CallbackType.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq.Expressions;
using BL.Compile.Definitions;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Compile.Interface;
using BL.Utility;
namespace BL.Compile.Service.Callback
{
    class CallbackManager
    {
        #region const
        private const string CompileInterface = "BL.Compile.Interface.dll";
        #endregion

        private List<Assembly> _pacAssemblies;
        PACType _currentPACType;
        ProductFamily _productFamily;
        String BaseFolder;

        internal CallbackManager(ProductFamily productFamily, List<Assembly> pacAssemblies)
        {
            _productFamily = productFamily;
            _currentPACType = BL.Utility.ProductFamilyExtension.Convert(_productFamily);
            _pacAssemblies = pacAssemblies;
            // The interface DLL is loaded from this assembly's own folder, so it must be deployed
            // next to it.
            BaseFolder = Path.GetDirectoryName(Assembly.GetAssembly(GetType()).Location);
            // CallbackList and cbAssemblies are set by field initializers, so they exist before
            // this body runs even though they are declared further down.
            LoadCommonCallbackAssemblies();
            LoadPACCallbackAssemblies();
            CallbackList.Add(new BLOperationLogicCallback());
            CallbackList.Add(new OperationLogicCallback<ICPDocument>());
            CallbackList.Add(new ConverterCallback(productFamily));
            CallbackList.Add(new BLRecordResolverCallback());
            CallbackList.Add(new BLValueResolverCallback());
            CallbackList.Add(new CPListEntryResolverCallback());
            CallbackList.Add(new CPListEntryValueResolverCallback());
            CallbackList.Add(new CPRecordResolverCallback());
            CallbackList.Add(new CPRecordValueResolverCallback());
            CallbackList.Add(new CPLayoutSettingModifierCallback());
            Init();
            FirstInit = false;
        }
        /// <summary>
        /// Scanning must come before LoadCallbackConfig, because ConverterCallback resolves
        /// configured type names against the assembly list it receives during the scan.
        /// </summary>
        private void Init()
        {
            CallbackList.ForEach(s => s.GenerateCallbackMap(cbAssemblies));
            CallbackList.ForEach(s => s.LoadCallbackConfig(_productFamily));
        }
        private void LoadCommonCallbackAssemblies()
        {
            cbAssemblies.Add(Assembly.LoadFrom(Path.Combine(BaseFolder, CompileInterface)));
            cbAssemblies.Add(Assembly.GetExecutingAssembly());
        }
        private void LoadPACCallbackAssemblies()
        {
            if (_pacAssemblies != null)
            {
                AddCallbackAssemblies(_pacAssemblies);
            }
        }
       /// <summary>
       /// The Contains check keeps an assembly from being scanned twice; a second scan would
       /// register the same identifiers again, and CallbackWithIdentifier rejects that with an
       /// exception. While FirstInit is true, assemblies are only collected because Init scans the
       /// whole list. After that, each new assembly is scanned at once by every callback.
       /// </summary>
       private void AddCallbackAssemblies(List<Assembly> assemList)
        {
            assemList.ForEach(s =>
            {
                if (!cbAssemblies.Contains(s))
                {
                    cbAssemblies.Add(s);
                    if (!FirstInit)
                    {
                        List<Assembly> tempAss = new List<Assembly>();
                        tempAss.Add(s);
                        CallbackList.ForEach(m => m.GenerateCallbackMap(tempAss));
                    }
                }
            });
        }
       private List<ICallback> CallbackList = new List<ICallback>();
        /// <summary>
        /// service first init
        /// </summary>
        bool FirstInit = true;
        #region calllback
        /// <summary>
        /// Returns the first callback whose CallbackType equals T. The result is null when there is
        /// none or when that callback does not implement ICallback&lt;T&gt;.
        /// </summary>
        public ICallback<T> GetCallbackWithType<T>() where T : class
        {
            return CallbackList.Find(s => s.CallbackType == typeof(T)) as ICallback<T>;
        }
        public ICallback GetCallback<T>() where T : class
        {
            return CallbackList.Find(s => s.CallbackType == typeof(T));
        }
        #endregion
        #region assembly
        List<Assembly> cbAssemblies = new List<Assembly>();
        #endregion
    }
}
