/*
 * Builds name-keyed registries of delegates from methods that carry a versioning attribute, found
 * by reflection over given assemblies or added from compile settings per product family. The base
 * Callback keeps one delegate per name and rejects duplicates. IdentifiedCallback keeps a list of
 * identifier-tagged delegates per name and picks the first whose identifier matches a requested
 * product family and CP version. BLOperationLogicCallback narrows that list to one delegate per
 * refer set and removes repeats of the same method. CallbackFactorySingleton caches one factory
 * per product family, and CallbackIdentifierComparer orders identifiers by family and start
 * version.
 */
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Metadata;
using BL.Compile.Metadata.Service;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace BL.Compile.Service.Callback
{
    /// <summary>
    /// Subclasses choose which attribute instances count through IsTargetAttribute and may add
    /// entries from configuration through LoadCallbackConfig; by default every attribute is
    /// accepted and no configuration is loaded.
    /// </summary>
    internal abstract class Callback<TCallback, TAttr> : ICallback<TCallback>, ICallback
        where TCallback : class
        where TAttr : VersioningAttribute
    {
        /// <summary>
        /// Keyed by the attribute Identifier of each registered method; filled by AddCallback and
        /// emptied only by Clear.
        /// </summary>
        private Dictionary<string, TCallback> _callbackMap = new Dictionary<string, TCallback>();

        public virtual Type CallbackType { get { return typeof(TCallback); } }

        public Dictionary<string, TCallback> CallbackMap { get { return _callbackMap; } }

        /// <summary>
        /// Returns the registered delegate, or null for a name that was never registered, instead
        /// of throwing.
        /// </summary>
        public TCallback GetCallback(string name)
        {
            if (_callbackMap.Keys.Contains(name))
            {
                return _callbackMap[name];
            }
            return default(TCallback);
        }

        public virtual void LoadCallbackConfig(ProductFamily productFamily) { }

        public virtual bool IsTargetAttribute(TAttr attr) { return true; }

        protected void Clear()
        {
            _callbackMap.Clear();
        }

        /// <summary>
        /// Only classes that themselves carry at least one TAttr are scanned, and within them each
        /// public method with its own TAttr becomes a callback.
        /// </summary>
        public virtual void GenerateCallbackMap(List<Assembly> assemblies)
        {
            foreach (var assembly in assemblies)
            {
                foreach (var type in assembly.GetTypes())
                {
                    if (type.IsClass)
                    {
                        var attr = type.GetCustomAttributes(typeof(TAttr), false) as TAttr[];
                        if (attr.Length > 0)
                        {
                            AddDelegateToCallbackMap(type, attr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registration is decided by the attributes on each public method, not by those on the
        /// class. Delegate.CreateDelegate with a MethodInfo and no target binds a static method,
        /// and it throws when the method signature does not fit TCallback.
        /// </summary>
        protected virtual void AddDelegateToCallbackMap(Type typeClass, TAttr[] Attribute)
        {
            //add callback method to map
            foreach (var method in typeClass.GetMethods())
            {
                foreach (TAttr attr in method.GetCustomAttributes(typeof(TAttr), false) as TAttr[])
                {
                    if (IsTargetAttribute(attr))
                    {
                        AddCallback(attr.Identifier, Delegate.CreateDelegate(typeof(TCallback), method) as TCallback);
                    }
                }
            }
        }

        /// <summary>
        /// Names must be unique across all scanned assemblies: a second method with the same
        /// Identifier stops map generation with an exception.
        /// </summary>
        protected virtual void AddCallback(string name, TCallback cb)
        {
            if (_callbackMap.Keys.Contains(name))
            {
                throw new Exception("duplicated callback : " + name);
            }
            _callbackMap[name] = cb;
        }
    }

    /// <summary>
    /// Stores, under each name, a list of entries that each pair one CallbackIdentifier with one
    /// delegate, so several methods may share a name as long as their identifiers differ. TCallback
    /// is the delegate type handed back to callers, while the base map's value type is the list.
    /// </summary>
    internal class IdentifiedCallback<TCallback, TAttr> : Callback<List<CallbackWithIdentifier<System.Delegate>>, TAttr>
        where TCallback : class
        where TAttr : VersioningAttribute
    {
        /// <summary>
        /// Reports the caller-facing delegate type rather than the list type stored in the map.
        /// </summary>
        public override Type CallbackType { get { return typeof(TCallback); } }

        /// <summary>
        /// Loads nothing here; subclasses that register from compile settings override it.
        /// </summary>
        public override void LoadCallbackConfig(ProductFamily productFamily)
        {
        }

        /// <summary>
        /// Builds a per-name view for one product family and CP version: each name whose list has a
        /// matching entry maps to that entry's delegate, and names with no match are left out
        /// rather than mapped to null.
        /// </summary>
        public Dictionary<string, TCallback> GetCallbackMapByProVer(CallbackIdentifier cbID)
        {
            var target = new Dictionary<string, TCallback>();
            foreach (var pair in CallbackMap)
            {
                var cb = GetCallback(pair.Key, cbID);
                if (cb != null)
                {
                    target[pair.Key] = cb;
                }
            }

            return target;
        }

        /// <summary>
        /// Unlike the base lookup, an unknown name throws. Entries are tried in the order they were
        /// added and the first non-null match wins, so when two entries match the same identifier
        /// the earlier registration is returned; a match of another delegate type comes back as
        /// null through the as cast.
        /// </summary>
        public TCallback GetCallback(string name, CallbackIdentifier cbID)
        {
            if (!CallbackMap.Keys.Contains(name))
            {
                throw new Exception("not found!");
            }

            Delegate callbackFound = null;
            foreach (var cbWithIden in CallbackMap[name])
            {
                callbackFound = cbWithIden.GetCallback(cbID);
                if (callbackFound != null)
                {
                    break;
                }
            }

            if (callbackFound == null)
            {
                return default(TCallback);
            }

            return callbackFound as TCallback;
        }

        /// <summary>
        /// Same scan as the base, but each attribute becomes its own list entry tagged with the
        /// identifier the attribute produces, so a repeated Identifier does not throw here.
        /// </summary>
        protected override void AddDelegateToCallbackMap(Type typeClass, TAttr[] Attribute)
        {
            //add callback method to map
            foreach (var method in typeClass.GetMethods())
            {
                foreach (TAttr attr in method.GetCustomAttributes(typeof(TAttr), false) as TAttr[])
                {
                    if (IsTargetAttribute(attr))
                    {
                        AddCallbackLogic(attr.Identifier, attr.ToCallbackIdentifier(), Delegate.CreateDelegate(typeof(TCallback), method));
                    }
                }
            }
        }

        /// <summary>
        /// Creates the name's list on first use, then appends a new single-delegate entry; entries
        /// are never merged or replaced, so calling this twice with the same arguments yields two
        /// entries.
        /// </summary>
        protected void AddCallbackLogic(string type, CallbackIdentifier pf, Delegate olCB)
        {
            if (!CallbackMap.Keys.Contains(type))
            {
                CallbackMap.Add(type, new List<CallbackWithIdentifier<Delegate>>());
            }

            var callbackList = CallbackMap[type];
            var callbackWithIden = new CallbackWithIdentifier<Delegate>(type);
            callbackWithIden.AddCallback(pf, olCB);
            callbackList.Add(callbackWithIden);
        }
    }

    internal class CPLayoutSettingModifierCallback : IdentifiedCallback<GetCPLayoutModifier, CPLayoutSettingModifierAttribute>
    {
        public CPLayoutSettingModifierCallback()
            : base()
        {
        }
    }
}

namespace BL.Compile.Service.Callback
{
    internal class BLRecordResolverCallback : IdentifiedCallback<FindMappedCPStructureForBLRecord, CPStructureResolverAttribute>
    {
        /// <summary>
        /// For every set name in the product family's feature identifier list, registers the
        /// default choice-map resolver tagged with this product family and an empty CP version,
        /// adding to whatever the attribute scan registered under that name.
        /// </summary>
        public override void LoadCallbackConfig(ProductFamily productFamily)
        {
            List<FeatureIdentifier> featureIdentifierList = CompileMetadataServiceSingleton.Instance.GetCompileSettingService(productFamily).GetFeatureIdentifierList();
            foreach (FeatureIdentifier indentifier in featureIdentifierList)
            {
                var setmap = indentifier.FeatureSetMapList;
                foreach (FeatureSetMap map in setmap)
                {
                    AddCallbackLogic(map.SetName,
                        new CallbackIdentifier()
                        {
                            ProductFamily = productFamily,
                            CPVersion = ""
                        },
                        new FindMappedCPStructureForBLRecord(BL.Compile.Service.Resolver.DefaultBLRecordResolver.FindMappedCPBlockTypeForBLRecord_ClassifyByChoiceMap)
                       );
                }
            }
        }
    }
}

namespace BL.Compile.Service.Callback
{
    internal class BLValueResolverCallback : IdentifiedCallback<ClassifyCPStructureByIdentifiers, CPStructureClassifierAttribute>
    {
        /// <summary>
        /// Mirrors the record resolver configuration, registering the default choice-map classifier
        /// for every feature set name of the product family.
        /// </summary>
        public override void LoadCallbackConfig(ProductFamily productFamily)
        {
            List<FeatureIdentifier> featureIdentifierList = CompileMetadataServiceSingleton.Instance.GetCompileSettingService(productFamily).GetFeatureIdentifierList();
            foreach (FeatureIdentifier indentifier in featureIdentifierList)
            {
                var setmap = indentifier.FeatureSetMapList;
                foreach (FeatureSetMap map in setmap)
                {
                    AddCallbackLogic(map.SetName,
                        new CallbackIdentifier()
                        {
                            ProductFamily = productFamily,
                            CPVersion = ""
                        },
                        new ClassifyCPStructureByIdentifiers(BL.Compile.Service.Classifier.DefaultCPRecordClassifier.ClassifyCPStructureByIdentifiers_ByChoiceMap)
                       );
                }
            }
        }
    }
}

namespace BL.Compile.Service.Callback
{
    /// <summary>
    /// Caches one callback factory per product family for the whole process; the dictionary is only
    /// read and written while holding myLock.
    /// </summary>
    internal sealed class CallbackFactorySingleton
    {
        // Singleton for Callback factory instance
        private static CallbackFactorySingleton _callbackFactoryInstance = new CallbackFactorySingleton();
        private static object myLock = new object();

        internal static CallbackFactorySingleton Instance
        {
            get { return _callbackFactoryInstance; }
        }

        // factory method to give caller a factory instance
        internal ICallbackFactory GetCallbackFacotry(ProductFamily productFamily, string CPVersion)
        {
            ICallbackFactory factoryInstance = null;
            // The CP version is used only when a family's factory is first created; later calls
            // for the same family return that cached factory whatever version they pass. Taking
            // myLock again inside is allowed because C# monitors are reentrant for the owning
            // thread.
            lock (myLock)
            {
            // if dictinary does not contain product family as key, then create one
            if (!_callbackFactoryByPAC.Keys.Contains(productFamily))
            {
                // lock the code for multi-thread
                lock (myLock)
                {
                    // To double confirm this key and create factory for it
                    if (!_callbackFactoryByPAC.Keys.Contains(productFamily))
                    {
                        factoryInstance = AddCallbackFactory(productFamily, CPVersion);
                    }
                    else
                    {
                        factoryInstance = _callbackFactoryByPAC[productFamily];
                    }
                }
            }
            else
            {
                factoryInstance = _callbackFactoryByPAC[productFamily];
            }
            }

            return factoryInstance;
        }

        // If dictionary does not contain key, create one and return this factory instance
        private CallbackFactory AddCallbackFactory(ProductFamily productFamily, string CPVersion)
        {
            // Overwrites any existing entry for the family; the caller only reaches it after
            // finding the key absent under the lock.
            _callbackFactoryByPAC[productFamily] = new CallbackFactory(productFamily, CPVersion);
            return _callbackFactoryByPAC[productFamily];
        }

        // save all factory instance
        private Dictionary<ProductFamily, CallbackFactory> _callbackFactoryByPAC = new Dictionary<ProductFamily, CallbackFactory>();
    }

    /// <summary>
    /// Process-wide logger that forwards callback messages to Loger at debug level.
    /// </summary>
    public class CallbackLoger : ICallbackLoger
    {
        private static CallbackLoger _self = new CallbackLoger();
        private CallbackLoger() { }

        public static CallbackLoger Instance
        {
            get
            {
                return _self;
            }
        }

        public void Log(string msg)
        {
            Loger.Debug(msg);
        }
    }

    /// <summary>
    /// Pairs a chosen delegate with the identifier it matched and the entry it came from, so
    /// AddSetName can compare versions when another candidate claims the same set.
    /// </summary>
    internal class CallbackIDWithDelegate
    {
        public System.Delegate callback { get; set; }
        public CallbackIdentifier cbID { get; set; }
        public CallbackWithIdentifier<Delegate> cbWithDel { get; set; }
    }

    internal class BLOperationLogicCallback : OperationLogicCallback<IBLDocument>
    {
        /// <summary>
        /// Returns null when nothing is registered under the name, which makes
        /// OperationLogicExecutor skip the run. Otherwise each entry contributes its delegate for
        /// the given identifier under one key per refer set, or under a fresh GUID when the
        /// operation needs no refer sets, so only refer-set logic competes for a key. A delegate
        /// whose declaring type and method name match one already taken is then dropped; for
        /// example, a method marked with sets A and B lands under both keys but is returned once.
        /// </summary>
        public override List<Delegate> GetCallbackList(string name, CallbackIdentifier cbID)
        {
            if (!this.CallbackMap.Keys.Contains(name))
            {
                return null;
            }

            bool requiredMatchReferset = OperationLogicAttribute.RequireAttachReferSet(name);

            List<Delegate> cbList = new List<Delegate>();
            var setNameWithDelegate = new Dictionary<string, CallbackIDWithDelegate>();
            foreach (var cbWithDel in this.CallbackMap[name])
            {
                // Add set name into setNameWithDelegate
                AddDelegateWithSetName(setNameWithDelegate, cbWithDel, cbID, requiredMatchReferset);
            }

            // Add delegate whose set name passable to editing mode
            foreach (var item in setNameWithDelegate.Values)
            {
                if (cbList.TrueForAll(m => GetMethodFullName(m.Method) != GetMethodFullName(item.callback.Method)))
                {
                    cbList.Add(item.callback);
                }
            }

            return cbList;
        }

        // remove duplicate m.c.s delgate.
        // m.c.s delegate may belong to different classes in different CP version.

        private string GetMethodFullName(System.Reflection.MethodInfo method)
        {
            // Concatenates without a separator, so it serves only as a comparison key, not a
            // readable name.
            return method.DeclaringType.FullName + method.Name;
        }

        private void AddDelegateWithSetName(Dictionary<string, CallbackIDWithDelegate> setNameWithDelegate,
            CallbackWithIdentifier<Delegate> cbDelegate, CallbackIdentifier cbID, bool requiredReferSets)
        {
            // An entry with no delegate for the identifier adds nothing.
            KeyValuePair<CallbackIdentifier, Delegate>? pair = cbDelegate.GetCallbackWithIdentifier(cbID);
            if (pair != null)
            {
                Delegate del = pair.Value.Value;
                if (del != null)
                {
                    if (requiredReferSets)
                    {
                        // Operations that need refer sets must declare them with
                        // UpdatedTopSetAttribute on the method; finding none stops list building
                        // with an exception.
                        object[] attributes = del.Method.GetCustomAttributes(typeof(UpdatedTopSetAttribute), false);
                        var Attributes = attributes as UpdatedTopSetAttribute[];

                        if (Attributes == null || Attributes.Length == 0)
                        {
                            throw new Exception("BL Operation Logic must have at least one ReferSet");
                        }

                        for (int attrIndex = 0; attrIndex < Attributes.Length; attrIndex++)
                        {
                            string setName = Attributes[attrIndex].SetName;
                            AddSetName(setNameWithDelegate, setName, pair.Value, cbDelegate);
                        }
                    }
                    else
                    {
                        // A new GUID never collides, so without refer sets every matching delegate
                        // is kept.
                        AddSetName(setNameWithDelegate, Guid.NewGuid().ToString(), pair.Value, cbDelegate);
                    }
                }
            }
        }

        /// <summary>
        /// The first candidate for a set name is stored; a later one replaces it only when the
        /// stored identifier's IsVersionMatch accepts the newcomer's, otherwise the stored one
        /// stays.
        /// </summary>
        private void AddSetName(Dictionary<string, CallbackIDWithDelegate> setNameWithDelegate, string name, KeyValuePair<CallbackIdentifier, Delegate> pair,
            CallbackWithIdentifier<Delegate> cbDelegate)
        {
            if (!setNameWithDelegate.Keys.Contains(name))
            {
                setNameWithDelegate[name] = new CallbackIDWithDelegate() { callback = pair.Value, cbID = pair.Key, cbWithDel = cbDelegate };
                return;
            }

            var existingCallbackIDWithDel = setNameWithDelegate[name];
            var newCallbackId = pair.Key;

            if (existingCallbackIDWithDel.cbID.IsVersionMatch(newCallbackId))
            {
                setNameWithDelegate[name] = new CallbackIDWithDelegate() { callback = pair.Value, cbID = pair.Key, cbWithDel = cbDelegate };
            }
        }
    }

    /// <summary>
    /// Identifiers whose product family flags share at least one bit are ordered by the start
    /// version of their CP version strings through BLVersion.CompareTo_Descending; identifiers with
    /// no common bit are ordered by family value alone. Example: flags 6 and 4 overlap (6 &amp; 4 =
    /// 4) and go to the version comparison, while flags 2 and 4 do not (2 &amp; 4 = 0) and compare
    /// as 2 versus 4.
    /// </summary>
    internal class CallbackIdentifierComparer : IComparer<CallbackIdentifier>
    {
        public int Compare(CallbackIdentifier x, CallbackIdentifier y)
        {
            // The same instance compares equal without parsing any version.
            if (object.ReferenceEquals(x, y))
            {
                return 0;
            }

            if ((x.ProductFamily & y.ProductFamily) > 0)
            {
                BLVersion v1 = new BLVersion(VersionHelper.GetStartVersion(x.CPVersion));
                BLVersion v2 = new BLVersion(VersionHelper.GetStartVersion(y.CPVersion));

                return v1.CompareTo_Descending(v2);
            }
            else
            {
                return x.ProductFamily.CompareTo(y.ProductFamily);
            }
        }
    }
}
