/*
 * Supplies named value-choice lists (LOVs) keyed by T for a PAC type. The lists come from
 * LoadLovDic on the PAC's const manager and on the common const manager. They are filtered by
 * comparing each choice's OriginalReleaseVer with the static _supportedMaxReleaseVer that
 * GetInstance sets, and a PAC definition wins over a common one of the same name. In normal mode
 * the merged, filtered dictionary is cached once per PAC in a static field. Controlled test mode
 * reloads it on every call. The public methods return fresh ValueChoiceInfo copies, so editing a
 * returned item does not change the cached data.
 */
using System;
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.RFHooks;
using BL.Utility;
using System.Globalization;

namespace BL.Constructor.Attribute
{
    public class ChoiceMapHelper<T> where T : struct, IConvertible
    {
        #region member variables

        /// <summary>
        /// contain items that should not show, we need to filter out in runtime.
        /// 
        /// for example: item to be filtered out should not show for 4.11r02 when 4.11r02 is our supportedMaxReleaseVer
        /// </summary>
        static private string _supportedMaxReleaseVer = String.Empty;

        /// <summary>
        /// This lock guards building and reading _choiceCache.
        /// </summary>
        static private object lockObj = new object();
        /// <summary>
        /// Keyed by PAC, then by LOV name. Each closed type such as ChoiceMapHelper&lt;T&gt; has
        /// its own copy. An entry is never cleared, so a PAC keeps the version filter that was in
        /// effect when it was first loaded.
        /// </summary>
        static private Dictionary<PACType, Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>>> _choiceCache = new Dictionary<PACType, Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>>>();

        #endregion

        #region Public methods

        /// <summary>
        /// To get GetInstance <see cref="ChoiceMapHelper{T}"/>.
        /// </summary>
        /// <param name="supportedMaxReleaseVer"></param>
        /// <returns></returns>
        static public ChoiceMapHelper<T> GetInstance(string supportedMaxReleaseVer)
        {
            // This is static and shared by every instance for the same T; the last call wins. It
            // affects only loads that happen afterwards, not PACs already in _choiceCache.
            _supportedMaxReleaseVer = supportedMaxReleaseVer;
            return new ChoiceMapHelper<T>();
        }

        /// <summary>
        /// Get value/ValueChoiceInfo from pre-defined choice dic; attention, no filter in this function, it returns original data
        /// in choice dictionary which is defined by metadata code developer.
        /// </summary>
        /// <param name="choicesMapName"></param>
        /// <returns></returns>
        public List<KeyValuePair<T, ValueChoiceInfo>> GetValueChoiceMap(PACType curPac, string choicesMapName)
        {
            return ManuallyClone(GetMapChoice(curPac, choicesMapName));
        }


        /// <summary>
        /// [out] pre-pend items for select with prompt
        /// </summary>
        /// <returns></returns>
        public List<KeyValuePair<T, ValueChoiceInfo>> GetPrependItems(PACType curPac, string prependMapName)
        {
            return ManuallyClone(GetMapChoice(curPac, prependMapName));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Only Name and Visibility are copied into a new ValueChoiceInfo; keys are copied by value
        /// because T is a struct.
        /// </summary>
        public List<KeyValuePair<T, ValueChoiceInfo>> ManuallyClone(List<KeyValuePair<T, ChoiceDesc>> myObj)
        {
            List<KeyValuePair<T, ValueChoiceInfo>> newList = new List<KeyValuePair<T, ValueChoiceInfo>>();
            foreach (KeyValuePair<T, ChoiceDesc> item in myObj)
            {
                ValueChoiceInfo newValueInfo = new ValueChoiceInfo
                {
                    Name = item.Value.ValueChoiceInfo.Name,
                    Visibility = item.Value.ValueChoiceInfo.Visibility
                };

                KeyValuePair<T, ValueChoiceInfo> newChoice = new KeyValuePair<T, ValueChoiceInfo>(item.Key, newValueInfo);

                newList.Add(newChoice);
            }

            return newList;
        }

        private List<KeyValuePair<T, ChoiceDesc>> GetMapChoice(PACType curPac, string prependMapName)
        {
            // Test mode bypasses _choiceCache completely.
            if (GlobalUtility.FeatureTestMode == TestModeEnum.ControlledTestMode)
                return GetFakeMapChoice(curPac, prependMapName);
            else
                return GetRealMapChoice(curPac, prependMapName);           
        }

        private List<KeyValuePair<T, ChoiceDesc>> GetFakeMapChoice(PACType curPac, string mapChoiceName)
        {
            List<KeyValuePair<T, ChoiceDesc>> results = new List<KeyValuePair<T, ChoiceDesc>>();

            if (string.IsNullOrEmpty(mapChoiceName))
            {
                return results;
            }

            // Both sources are loaded and filtered again on every call.
            Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> allMapChoices = FilterOutNotSupportedChoices(curPac, RFHandlerFactory.Instance().GetConstManager(curPac).LoadLovDic<T>());
            Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> allCommonMapChoices = FilterOutNotSupportedChoices(curPac, RFHandlerFactory.Instance().GetCommonConstManager().LoadLovDic<T>());


            // PAC-specific definitions are checked first, then common ones. An unknown name logs
            // an error and returns an empty list.
            if (allMapChoices.ContainsKey(mapChoiceName))
            {
                return allMapChoices[mapChoiceName];
            }
            else if (allCommonMapChoices.ContainsKey(mapChoiceName))
            {
                return allCommonMapChoices[mapChoiceName];
            }
            else
            {
                LogManager.GetLogger("Radio_Feature_Metadata_Logger").Error(string.Format(CultureInfo.InvariantCulture, "LOV definition error, Lov name:{0}", mapChoiceName));
                return results;
            }
        }

        private List<KeyValuePair<T, ChoiceDesc>> GetRealMapChoice(PACType curPac, string mapChoiceName)
        {
            List<KeyValuePair<T, ChoiceDesc>> results = new List<KeyValuePair<T, ChoiceDesc>>();

            if (string.IsNullOrEmpty(mapChoiceName))
            {
                return results;
            }

            Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> allMapChoices = null;
            // The check-and-build runs inside lockObj, so only one thread loads a PAC's
            // dictionary. The inner lock on the same object is reentrant.
            lock (lockObj)
            {
            if (!_choiceCache.ContainsKey(curPac))
            {
                lock (lockObj)
                {
                    if (!_choiceCache.ContainsKey(curPac))
                    {
                        allMapChoices = FilterOutNotSupportedChoices(curPac, RFHandlerFactory.Instance().GetConstManager(curPac).LoadLovDic<T>());
                        Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> allCommonMapChoices = FilterOutNotSupportedChoices(curPac, RFHandlerFactory.Instance().GetCommonConstManager().LoadLovDic<T>());
                        // A common LOV is added only when the PAC dictionary lacks its name. For
                        // example, if the PAC has X and the common source has X and Y, the result
                        // uses the PAC's X and the common Y.
                        foreach (var commonChoice in allCommonMapChoices)
                        {
                            if (!allMapChoices.ContainsKey(commonChoice.Key))
                            {
                                allMapChoices.Add(commonChoice.Key, commonChoice.Value);
                            }
                        }
                        _choiceCache.Add(curPac, allMapChoices);
                    }
                    else
                    {
                        allMapChoices = _choiceCache[curPac];
                    }
                }
            }
            else
            {
                allMapChoices = _choiceCache[curPac];
            }
            }

            // The lookup runs outside the lock and returns the cached list itself; the public
            // methods copy it through ManuallyClone.
            if (allMapChoices.ContainsKey(mapChoiceName))
            {
                return allMapChoices[mapChoiceName];
            }
            else
            {
                LogManager.GetLogger("Radio_Feature_Metadata_Logger").Error(string.Format(CultureInfo.InvariantCulture, "LOV definition error, Lov name:{0}", mapChoiceName));
                return results;
            }
        }

        /// <summary>
        /// remove choices that not supported by current release
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        private Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> FilterOutNotSupportedChoices(PACType curPac, Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> rawData)
        {
            Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>> dicfiltered = new Dictionary<string, List<KeyValuePair<T, ChoiceDesc>>>();
            foreach (var item in rawData)
            {
                // Every LOV name is kept even if all its choices are filtered out, so such a LOV
                // returns an empty list instead of logging the not-found error.
                dicfiltered.Add(item.Key, new List<KeyValuePair<T, ChoiceDesc>>());
                foreach (var choice in item.Value)
                {
                    // This is a culture-aware, case-insensitive string comparison, character by
                    // character, not a numeric version comparison. With a maximum of 4.11r02, a
                    // choice from 4.11r01 is kept and one from 4.11r03 is dropped. String.Compare
                    // treats null as smaller than any string, so a choice with a null version is
                    // kept.
                    if (String.Compare(choice.Value.OriginalReleaseVer, _supportedMaxReleaseVer, StringComparison.CurrentCultureIgnoreCase) <= 0)
                    {
                        dicfiltered[item.Key].Add(new KeyValuePair<T, ChoiceDesc>(choice.Key, choice.Value));
                    }
                }
            }
            return dicfiltered;
        }

        #endregion
    }
}
