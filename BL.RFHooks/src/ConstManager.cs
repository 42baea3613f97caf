/*
 * Builds value lists by reflection from a product's constant assembly, keyed by type name, and
 * exposes that assembly for CompileManager.GetValueChoiceMap. Subclasses name the assembly path
 * and implement LoadLovDic for a given convertible value type.
 */
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Utilities.Manager;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace BL.RFHooks
{
    public abstract class ConstManager : IRFHandler
    {
        public static string ConstMgrName = "ConstManager";

        public string Name 
        {
            get { return ConstMgrName; } 
        }
 
        public abstract Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> LoadLovDic<T>()
            where T: struct, IConvertible;

        protected abstract string ConstAssemblyFilePath { get; }

        /// <summary>
        /// Scans every type in the assembly. A type qualifies when its simple name contains "Lov"
        /// and its full name contains ".RadioFeatures.Consts". Each qualifying type with at least
        /// one matching field becomes one entry under its simple name.
        /// </summary>
        protected Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> GetLovDicFromAssembly<T>(string constAssemblyPath)
            where T : struct, IConvertible
        {
            var LovDic = new Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>>();

            var assembly = Assembly.LoadFrom(constAssemblyPath);
            var typeArray = assembly.GetTypes();
            foreach (var type in typeArray)
            {
                if (type.Name.Contains("Lov") && type.FullName.Contains(".RadioFeatures.Consts"))
                {
                    var lovTypeName = type.Name;
                    var lov = new List<KeyValuePair<T, ChoiceDesc>>();
                    var fieldArray = type.GetFields(BindingFlags.Static | BindingFlags.Public);

                    foreach (var field in fieldArray)
                    {
                        // Keeps fields whose second generic argument names T: for T = int, a
                        // KeyValuePair<string, int?> field has argument
                        // System.Nullable`1[[System.Int32, ...]], which contains "Int32". A field
                        // type with fewer than two type arguments throws here.
                        if (field.FieldType.GenericTypeArguments[1].FullName.Contains(typeof(T).Name))
                        {
                            var choiceDesc = new ChoiceDesc();
                            choiceDesc.ValueChoiceInfo = new ValueChoiceInfo() { Name = ((KeyValuePair<string, Nullable<T>>)field.GetValue(null)).Key, Visibility = true };
                            // The release version stays empty unless the field carries an
                            // OriginalReleaseVer attribute, whose Version then replaces it.
                            choiceDesc.OriginalReleaseVer = string.Empty;
                            var attribute = System.Attribute.GetCustomAttribute(field, typeof(OriginalReleaseVer));
                            if (attribute != null)
                            {
                                var originalReleaseVer = attribute as OriginalReleaseVer;
                                choiceDesc.OriginalReleaseVer = originalReleaseVer.Version;
                            }
                            var tmp = ((KeyValuePair<string, Nullable<T>>)field.GetValue(null)).Value;
                            // A null value is stored as -1 converted to T, so it cannot be told
                            // apart from a real -1 choice.
                            if (tmp == null)
                            {
                                lov.Add(new KeyValuePair<T, ChoiceDesc>((T)Convert.ChangeType(-1, typeof(T), CultureInfo.InvariantCulture), choiceDesc));
                            }
                            else
                            {
                                lov.Add(new KeyValuePair<T, ChoiceDesc>((T)Convert.ChangeType(tmp, typeof(T), CultureInfo.InvariantCulture), choiceDesc));
                            }
                        }
                    }
                    // Types with no matching fields are left out; two qualifying types sharing a
                    // simple name in different namespaces make Add throw ArgumentException.
                    if (lov.Count > 0)
                    {
                        LovDic.Add(lovTypeName, lov);
                    }
                }
            }
            return LovDic;
        }

        /// <summary>
        /// Loads the assembly at ConstAssemblyFilePath on every call and returns it as a
        /// one-element list, the form GetValueChoiceMap iterates over.
        /// </summary>
        internal List<Assembly> GetAssemblies()
        {
            Assembly constAssembly = Assembly.LoadFrom(ConstAssemblyFilePath);
            return new List<Assembly>() { constAssembly };
        }
    }
}
