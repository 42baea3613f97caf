using System.Collections.Generic;
using System.IO;
using BL.Constructor.Interface;
using BL.RFHooks;

namespace TELTERA.RadioFeatures.Consts
{
    /// <summary>
    /// Serves the TELTERA choice lists read from TELTERA.RadioFeatures.Consts.dll (registered as TELTERAConstManager);
    /// ChoiceMapHelper merges the shared lists of Common.RadioFeatures.Consts under them. One static cache per value
    /// type, loaded on first request.
    /// </summary>
    public class TELTERAConstsManager : ConstManager
    {
        private static string ConstBaseFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(TELTERAConstsManager)).Location);
        private static string ConstAssemblyPath = Path.Combine(ConstBaseFolder, "TELTERA.RadioFeatures.Consts.dll");

        private static Dictionary<string, List<KeyValuePair<int, ChoiceDesc>>> lovDic = null;
        private static Dictionary<string, List<KeyValuePair<decimal, ChoiceDesc>>> lovDecimalDic = null;

        /// <summary>
        /// Only int and decimal are supported; any other T throws NotSupportedException.
        /// </summary>
        public override Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> LoadLovDic<T>()
        {
            if (typeof(T) == typeof(int))
            {
                if (lovDic == null)
                {
                    lovDic = GetLovDicFromAssembly<int>(ConstAssemblyPath);
                }

                return lovDic as Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>>;
            }

            if (typeof(T) == typeof(decimal))
            {
                if (lovDecimalDic == null)
                {
                    lovDecimalDic = GetLovDicFromAssembly<decimal>(ConstAssemblyPath);
                }

                return lovDecimalDic as Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>>;
            }

            throw new System.NotSupportedException();
        }

        protected override string ConstAssemblyFilePath
        {
            get { return ConstAssemblyPath; }
        }
    }
}
