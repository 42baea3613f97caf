/*
 * Looks up protected-field mappings by set name and UI tag for ASTRO25; AnalysisTool requests are
 * served with ASTRO25 data and other PAC types get no accessor. The mappings sit in a static cache
 * that all instances share. The first lookup builds the cache under a static lock from two
 * documents: the common one is loaded first, then the PAC-specific one. When both define a set
 * with the same name, the common set is kept. GetFieldMap resolves the set through
 * GetASKProectedSet, then picks the first field map in it whose CPSFieldName matches the tag.
 */
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Linq;

namespace BL.Constructor.Attribute
{
    public class ASTROASKProtectedFieldsAccessor
    {
        private ASTROASKProtectedFieldsAccessor(PACType pacType)
        {
            _curPac = pacType;
        }

        /// <summary>
        /// Replaces the static cache with one that holds only the _curPac entry. A document that
        /// comes back null is skipped, whether its path was empty or its load failed.
        /// </summary>
        private void IntiCache()
        {

            // initialize cache

            ProtectedFieldsCache = new Dictionary<PACType, Dictionary<string, ASTROASKProectedSet>>();
            ProtectedFieldsCache.Add(_curPac, new Dictionary<string, ASTROASKProectedSet>());

            #region LoadK2ASKSEtFields
            ASTROASKProectedFieldDoc k2ASKSetDoc = ASTROASKProectedFieldDoc.GetASKProectedFields(_curPac, true);

            if (k2ASKSetDoc != null)
            {
                foreach (ASTROASKProectedSet curSet in k2ASKSetDoc.SetList)
                {
                    string setName = curSet.SetName;

                    // Dictionary.Add throws on a duplicate key, so the first set with a given name
                    // wins, even inside a single document.
                    if (!ProtectedFieldsCache[_curPac].ContainsKey(setName))
                    {
                        ProtectedFieldsCache[_curPac].Add(setName, curSet);
                    }
                }
            }

            #endregion


            #region LoadASTROASKSetFields

            // Product-specific sets whose names were already loaded from the common document are
            // ignored.
            ASTROASKProectedFieldDoc astroASKSetDoc = ASTROASKProectedFieldDoc.GetASKProectedFields(_curPac);

            if (astroASKSetDoc != null)
            {
                foreach (ASTROASKProectedSet curSet in astroASKSetDoc.SetList)
                {
                    string setName = curSet.SetName;

                    if (!ProtectedFieldsCache[_curPac].ContainsKey(setName))
                    {
                        ProtectedFieldsCache[_curPac].Add(setName, curSet);
                    }
                }
            }
            #endregion

        }


        public static ASTROASKProtectedFieldsAccessor Instance(PACType pacType)
        {
            // Every accessor is created with ASTRO25, so the cache is always keyed by ASTRO25.
            // Callers must handle null for other PAC types.
            if (pacType == PACType.ASTRO25 || pacType == PACType.AnalysisTool)
            {
                return new ASTROASKProtectedFieldsAccessor(PACType.ASTRO25);
            }
            return null;
        }

        /// <summary>
        /// read ASK protected set from cache
        /// 
        /// </summary>
        /// <returns></returns>
        private ASTROASKProectedSet GetASKProectedSet(string setName)
        {
            lock (lockObj)
            {
                // The null check runs inside the lock, so only one thread builds the cache.
                if (ProtectedFieldsCache == null)
                {
                    IntiCache();
                }
                if (ProtectedFieldsCache.ContainsKey(_curPac) && ProtectedFieldsCache[_curPac].ContainsKey(setName))
                {
                    return ProtectedFieldsCache[_curPac][setName];
                }

                return null;
            }
        }

        public FieldMap GetFieldMap(string setName, string fieldUITag)
        {
            lock (lockObj)
            {
                if (ProtectedFieldsCache == null)
                {
                    IntiCache();
                }

                // GetASKProectedSet takes the same lock again; C# Monitor locks are reentrant, so
                // this nested acquisition on the same thread does not block.
                ASTROASKProectedSet asesSet = GetASKProectedSet(setName);
                FieldMap fieldMap = null;

                if (asesSet != null)
                {
                    // The match uses exact string equality on CPSFieldName. The result is null
                    // when the set or the field is missing.
                    fieldMap = asesSet.FieldMapList.FirstOrDefault(n => n.CPSFieldName == fieldUITag);
                }
                return fieldMap;
            }
        }

        

        #region cache existed codecs fields and attributes


        /// <summary>
        /// cache in Memory to enhance performance
        /// </summary>        
        private static Dictionary<PACType, Dictionary<string, ASTROASKProectedSet>> ProtectedFieldsCache = null;

        /// <summary>
        /// One lock guards both building and reading the cache for every instance.
        /// </summary>
        private static object lockObj = new object();

        private PACType _curPac;



        #endregion
    }
}
