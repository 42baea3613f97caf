/*
 * Registers value-converter types by record set and field, where each field holds converters for
 * different family and version identifiers. Entries come first from BLValueConverterAttribute
 * instances passed to AddDelegateToCallbackMap and then from the compile-setting converter map in
 * LoadCallbackConfig. Both paths go through AddFieldConverter, so a config entry that overlaps an
 * attribute entry throws. GetConverter resolves a set, a field and an identifier to a new
 * converter instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BL.Compile.Metadata;
using BL.Compile.Metadata.Service;
using BL.Compile.Engine;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.Interface;

namespace BL.Compile.Service.Callback
{
    class ConverterCallback : Callback<Dictionary<string, CallbackWithIdentifier<Type>>, BL.Compile.Interface.BLValueConverterAttribute>
    {
        ConverterMap _converterMap;

        internal ConverterCallback(ProductFamily productFamily)
        {
            _converterMap = CompileMetadataServiceSingleton.Instance.GetCompileSettingService(productFamily).GetConverterMap();
        }
        /// <summary>
        /// Families come from each configured field, not from the argument. A missing version
        /// becomes empty, which matches every requested version. A type name that no assembly
        /// defines registers a null type, and GetConverter then returns null for it.
        /// </summary>
        public override void LoadCallbackConfig(ProductFamily productFamily)
        {
            foreach (var item in _converterMap.ConverterList)
            {
                foreach (Field field in item.FieldList)
                {                   
                    Type typeClass = GetConverterType(item.Name);
                    string version = string.Empty;
                    if (!string.IsNullOrEmpty(field.Version))
                    {
                        version = field.Version;
                    }
                    AddFieldConverter(field.SetName, field.Name, new CallbackIdentifier() { ProductFamily = field.ProductFamily, CPVersion = version }, typeClass);
                }

            }
        }
        /// <summary>
        /// Returns null when the set or field is missing, when no identifier matches, or when the
        /// type does not implement IBLValueConverter. Each call builds a new instance with
        /// Activator.CreateInstance, which needs a public parameterless constructor.
        /// </summary>
        public BL.Compile.Interface.IBLValueConverter GetConverter(string setName, string fieldName, CallbackIdentifier pf)
        {
            string fldName = fieldName;
            CallbackWithIdentifier<Type>  dictpf = null;
            if (CallbackMap.Keys.Contains(setName) && CallbackMap[setName].Keys.Contains(fldName))
            {
                dictpf = CallbackMap[setName][fldName];
            }
            if (dictpf == null) return null;
            Type cnvrType = dictpf.GetCallback(pf);
            if (cnvrType == null) return null;
            return (Activator.CreateInstance(cnvrType) as Interface.IBLValueConverter);
        }




        #region attribute relative callback impl
        List<Assembly> cbAssemblies;

        public override void GenerateCallbackMap(List<Assembly> assemblies)
        {
            // Keeps the list for GetConverterType; during construction it is the manager's full
            // assembly list.
            cbAssemblies = assemblies;
            base.GenerateCallbackMap(assemblies);
        }

        /// <summary>
        /// Returns the match from the first assembly in list order, which is the interface DLL,
        /// then the executing assembly, then the PAC assemblies. Returns null when no assembly
        /// defines that full name.
        /// </summary>
        private Type GetConverterType(string typeName)
        {
            Type typeClass = null;
            foreach (var a in cbAssemblies)
            {
                typeClass = a.GetType(typeName);
                if (typeClass != null)
                {
                    return typeClass;
                }
            }
            return typeClass;
        }

        protected override void AddDelegateToCallbackMap(Type typeClass, Interface.BLValueConverterAttribute[] hostFieldAttributes)
        {            
            foreach (Interface.BLValueConverterAttribute attribute in hostFieldAttributes)
            {
                string set = attribute.AttachedSetName;              
                string fld = attribute.AttachedFieldName;
                // Skips attributes disabled for the running mode: in CPS mode only converters with
                // EnabledInCPS are registered, and in RM mode only those with EnabledInRM.
                if (BLLContext.DefaultContext.IsCPSMode() && !attribute.EnabledInCPS)
                    continue;  
                
                if (BLLContext.DefaultContext.IsRMMode() && !attribute.EnabledInRM)
                    continue;
                
                AddFieldConverter(set, fld, new CallbackIdentifier() { ProductFamily = attribute.ProductFamily, CPVersion = attribute.Version }, typeClass);
            }
        }
        /// <summary>
        /// Creates the set and field levels on first use, then adds the identifier, keeping any
        /// converters already stored under that field for other identifiers.
        /// </summary>
        private void AddFieldConverter(string setName, string fieldName, CallbackIdentifier pfCPVersion, Type CvtClass)
        {
            if (!CallbackMap.Keys.Contains(setName))
            {
                CallbackMap.Add(setName, new Dictionary<string, CallbackWithIdentifier<Type>>());
            }
            if (!CallbackMap[setName].Keys.Contains(fieldName))
            {
                CallbackMap[setName][fieldName] = new CallbackWithIdentifier<Type>(fieldName);
            }
            CallbackMap[setName][fieldName].AddCallback(pfCPVersion, CvtClass);
        }
        #endregion

    }
}
