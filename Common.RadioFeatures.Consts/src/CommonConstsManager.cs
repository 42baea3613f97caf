/*
 * Loads value-list tables from an assembly file in the same folder as this one and keeps them in
 * static caches, one for int-valued lists and one for decimal-valued lists. LoadLovDic fills the
 * cache for its type argument through the inherited GetLovDicFromAssembly while that cache is
 * null, then returns it. Any other type argument throws. ConstAssemblyFilePath gives the base
 * class the same path.
 */
using System.Collections.Generic;
using BL.RFHooks;
using System.IO;
using System.Reflection;
using BL.Constructor.Interface;

namespace Common.RadioFeatures.Consts
{
    public class CommonConstsManager : ConstManager
    {
        private static string ConstBaseFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(CommonConstsManager)).Location);
        private static string ConstAssemblyPath = Path.Combine(ConstBaseFolder, "Common.RadioFeatures.Consts.dll");

        /// <summary>
        /// Shared by every instance; null means not loaded yet.
        /// </summary>
        private static Dictionary<string, List<KeyValuePair<int, ChoiceDesc>>> lovDic = null;
        private static Dictionary<string, List<KeyValuePair<decimal, ChoiceDesc>>> lovDecimalDic = null;

        public override Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> LoadLovDic<T>()
        {
            if (typeof(T).Name == typeof(System.Int32).Name && lovDic == null)
            {
                lovDic = GetLovDicFromAssembly<int>(ConstAssemblyPath);
            }
            else if (typeof(T).Name == typeof(System.Decimal).Name && lovDecimalDic == null)
            {
                lovDecimalDic = GetLovDicFromAssembly<decimal>(ConstAssemblyPath);
            }

            // For T of int, the cache already has the requested type, so the as cast returns it
            // rather than null.
            if (typeof(T).Name == typeof(System.Int32).Name)
            {
                return lovDic as Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>>;
            }
            else if (typeof(T).Name == typeof(System.Decimal).Name)
            {
                return lovDecimalDic as Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>>;
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }


        protected override string ConstAssemblyFilePath
        {
            get
            {
                return ConstAssemblyPath;
            }
        }

    }
}
