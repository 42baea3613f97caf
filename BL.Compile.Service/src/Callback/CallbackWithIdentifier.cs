/*
 * Holds the alternatives of one callback, each keyed by a family and version identifier and kept
 * ordered by CallbackIdentifierComparer, and picks the alternative that serves a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Pritatro.CommonCPS.Server.CommonDBConstants;
namespace BL.Compile.Service.Callback
{
    class CallbackWithIdentifier<T> where T : class
    {
        string fieldName = string.Empty;
        SortedDictionary<CallbackIdentifier, T> _dictConverterMap = new SortedDictionary<CallbackIdentifier, T>(new CallbackIdentifierComparer());
        public CallbackWithIdentifier(String fldName)
        {
            fieldName = fldName;
        }
       /// <summary>
       /// Rejects an identifier that overlaps any stored one, including an equal one, so no two
       /// stored entries overlap in family and version.
       /// </summary>
       internal void AddCallback(CallbackIdentifier pf, T cnvr)
        {
            if (_dictConverterMap.Keys.ToList().TrueForAll(s => s.IsOverlapped(pf) == false))
            {
                _dictConverterMap[pf] = cnvr;
            }
            else
            {
                throw new Exception("overlapped product family for : " + pf + " - " + cnvr);
            }
        }
        /// <summary>
        /// Returns the first entry in comparer order whose identifier matches, or null.
        /// GetCallbackWithIdentifier does the same using baseline matching and also returns the
        /// key.
        /// </summary>
        internal T GetCallback(CallbackIdentifier cbID)
        {
            foreach (var item in _dictConverterMap)
            {
                if (item.Key.IsMatched(cbID))
                    return item.Value;
            }

            return null;
        }

        internal KeyValuePair<CallbackIdentifier, T>? GetCallbackWithIdentifier(CallbackIdentifier cbID)
        {
            foreach (var item in _dictConverterMap)
            {
                if (item.Key.IsMatched_CheckBaseline(cbID))
                    return item;
            }

            return null;
        }

    }
}
