/*
 * Serves attribute and settings metadata for one PAC type. Instance returns a lightweight object
 * that holds only the PAC; all caching lives in statics. GetAttributeSet caches one deserialized
 * FieldAttribute per PAC and set name under a lock, and GetFieldAttribute searches it by UI tag.
 * The other methods reshape the per-PAC FieldSetting and RecsetSetting objects, which those
 * classes cache themselves, into name lists or dictionaries. They return empty collections when
 * the underlying list is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.RFHooks;

namespace BL.Constructor.Attribute
{
    public class BLAttrService
    {
        private BLAttrService(PACType pacType)
        {
            _curPac = pacType;
        }

        /// <summary>
        /// A new object is created on each call; this is cheap because the shared state is static.
        /// </summary>
        public static BLAttrService Instance(PACType pacType)
        {
            return new BLAttrService(pacType);
        }

        /// <summary>
        /// get attribtues for corresponding field set. pay attention not only for recordset,
        /// but also descriptor is also recognized as a "set"
        /// </summary>       
        /// <returns></returns>
        public FieldAttribute GetAttributeSet(string setName)
        {
            // A null or empty set name throws instead of being cached under that key.
            if (string.IsNullOrEmpty(setName))
            {
                throw new Exception("set name is null");
            }
            // This object is only used to call DeserializeFrom on a cache miss; on a hit it is
            // discarded.
            FieldAttribute fieldAttribute = new FieldAttribute(_curPac);

            lock (lockObj)
            {
                if (!Cache.ContainsKey(_curPac))
                {
                    Cache.Add(_curPac, new Dictionary<string, FieldAttribute>());
                }
                if (Cache[_curPac].ContainsKey(setName))
                {
                    fieldAttribute = Cache[_curPac][setName];
                }
                else
                {
                    // Whatever DeserializeFrom returns is stored, so later calls for the same PAC
                    // and set name reuse it without deserializing again.
                    FieldAttribute localInfo = fieldAttribute.DeserializeFrom(setName);

                    fieldAttribute = localInfo;
                    Cache[_curPac].Add(setName, localInfo);
                }
            }
            return fieldAttribute;
        }

        public CPField GetFieldAttribute(string setName, string fieldUITag)
        {
            FieldAttribute attrSet = GetAttributeSet(setName);
            // A missing set or field list yields null rather than an exception.
            if (attrSet == null || attrSet.Fields == null)
                return null;

            // The hash is computed once and passed with the tag to EqualsUITag for every
            // candidate. A null fieldUITag throws here.
            int hashcode = fieldUITag.GetHashCode(); // speed up string compare 
            var cpField = attrSet.Fields.FirstOrDefault(UITagComparer(fieldUITag, hashcode));
            return cpField;
        }

        public Dictionary<string, List<string>> GetMandatoryFields()
        {
            Dictionary<string, List<string>> retDic = new Dictionary<string, List<string>>();
            List<FieldDesc> fields = FieldSetting.GetFieldSettings(_curPac).MandatoryFields;
            if (fields == null)
                return retDic;
            // Groups field names by recordset while keeping their order; for example, entries
            // (A,f1), (B,f2), (A,f3) give A→[f1,f3] and B→[f2].
            foreach (var field in fields)
            {
                if (retDic.ContainsKey(field.RecsetName))
                {
                    retDic[field.RecsetName].Add(field.FieldName);
                }
                else
                {
                    var fieldList = new List<string>();
                    fieldList.Add(field.FieldName);
                    retDic.Add(field.RecsetName, fieldList);
                }
            }

            return retDic;
        }

        public List<string> GetMandatoryRecsets()
        {
            // GetRecsetSettings never returns null because it caches an empty instance on a failed
            // load, so only the list itself is null-checked.
            List<MandatorySetDesc> mandatorySets = RecsetSetting.GetRecsetSettings(_curPac).MandatorySets;

            List<string> output = new List<string>();
            if (mandatorySets == null)
                return output;
            foreach (var item in mandatorySets)
            {
                output.Add(item.RecsetName);
            }
           
            return output;
        }

        public Dictionary<string, List<string>> GetDependSetMap()
        {
            List<DependSetSetDesc> dependSets = RecsetSetting.GetRecsetSettings(_curPac).DependSets;

            Dictionary<string, List<string>> dependSetMap = new Dictionary<string, List<string>>();
            if (dependSets == null)
                return dependSetMap;
            foreach (var dependSet in dependSets)
            {
                if (dependSetMap.ContainsKey(dependSet.RecsetName))
                {
                    // Repeated entries for one recordset are merged; for example, A→[B] followed
                    // by A→[C] gives A→[B,C].
                    dependSetMap[dependSet.RecsetName].AddRange(dependSet.DependSetsList);
                }
                else
                {
                    dependSetMap.Add(dependSet.RecsetName, dependSet.DependSetsList);
                }
            }

            return dependSetMap;
        }

        public Dictionary<string, List<string>> GetMutexSetMap()
        {
            List<MutexSetSetDesc> mutexSets = RecsetSetting.GetRecsetSettings(_curPac).MutexSets;

            Dictionary<string, List<string>> mutexSetMap = new Dictionary<string, List<string>>();
            if (mutexSets == null)
                return mutexSetMap;

            foreach (var mutexSet in mutexSets)
            {
                if (mutexSetMap.ContainsKey(mutexSet.RecsetName))
                {
                    // Merges repeated recordset entries the same way as GetDependSetMap.
                    mutexSetMap[mutexSet.RecsetName].AddRange(mutexSet.MutexSetsList);
                }
                else
                {
                    mutexSetMap.Add(mutexSet.RecsetName, mutexSet.MutexSetsList);
                }
            }

            return mutexSetMap;
        }
       
        public bool GetRecsetIsSharePoolNumber(string setName)
        {
            List<WeakTypePoolShareSetDesc> weakTypePoolShareSets = RecsetSetting.GetRecsetSettings(_curPac).WeakTypePoolShareSets;

            if (weakTypePoolShareSets == null || weakTypePoolShareSets.Count == 0)
                return false;

            // Returns true when any entry names setName exactly.
            foreach (var weakTypePoolShareSet in weakTypePoolShareSets)
            {
                if (weakTypePoolShareSet.RecsetName == setName)
                    return true;
            }
            return false;
        }

        public List<ShareRecNumSetDesc> GetShareRecNumSets()
        {
            // Returns the cached list as is, which may be null.
            return RecsetSetting.GetRecsetSettings(_curPac).ShareRecNumSets;
        }

        public Dictionary<string, string> GetSetTypeFieldMap()
        {
            List<SetTypeFieldMap> setTypeFields = FieldSetting.GetFieldSettings(_curPac).SetTypeFields;

            Dictionary<string, string> newTypeFieldMap = new Dictionary<string, string>();
            if (setTypeFields != null)
            {
                // Dictionary.Add throws ArgumentException if two entries share a RecsetName, and
                // ArgumentNullException if a RecsetName is null.
                setTypeFields.ForEach(x => newTypeFieldMap.Add(x.RecsetName, x.TypeFieldName));
            }
            return newTypeFieldMap;
        }

        #region cache existed codecs fields and attributes


        /// <summary>
        /// cache in Memory to enhance performance
        /// </summary>        
        private static Dictionary<PACType, Dictionary<string, FieldAttribute>> Cache = new Dictionary<PACType, Dictionary<string, FieldAttribute>>();

        /// <summary>
        /// A single lock covers all instances and PAC types.
        /// </summary>
        private static object lockObj = new object();

        private PACType _curPac;

        /// <summary>
        /// Builds a predicate for FirstOrDefault that captures the tag and its precomputed hash.
        /// </summary>
        private static Func<string, int, Func<CPField, bool>> UITagComparer = (uiTag, hashCode) =>
        {
            return cpField => cpField.EqualsUITag(uiTag, hashCode);
        };
        #endregion

    }
}
