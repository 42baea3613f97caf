/*
 * Loads sync-field maps from embedded XML resources into a dictionary keyed by record-set name,
 * then answers queries over them. The constructor fills the dictionary first and only then builds
 * the sync-type description from it, so that order matters. Most queries filter map items by a
 * data-usage flag mask, keeping an item when it shares any flag with the requested usage. The
 * change checks walk a modified record up to its top-level record and ask whether that top record
 * set's map lists the changed child, which decides whether a change needs syncing.
 */
using BL.Core.Interface;
using BL.RadioDataHandler;
using BL.RadioDataHandler.Interface;
using BL.RFHooks;
using BL.Utility;
using Pritatro.Common.CommonLib;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.MapOfSyncProperties {
    public abstract class BaseSyncMapHandler : ISyncMapHandler, IRFHandler {
        protected abstract CommonDBConstants.PACType CurrentPAC { get; }
        /// <summary>
        /// Keyed by each map's BLRecSetName and filled by GenerateMapFromXMLFile, which the
        /// constructor calls; the query methods here only read it.
        /// </summary>
        private ConcurrentDictionary<string, MapOfOneTypeOfRecset> DicOf_RecSet_MapItems = new ConcurrentDictionary<string, MapOfOneTypeOfRecset>();
        private SyncTypesDescription _syncTypesDescription;
        protected BaseSyncMapHandler() {
            // Must run before InitSyncTypesDescription, which reads the entry maps from the
            // dictionary this call fills.
            GenerateMapFromXMLFile();
            InitSyncTypesDescription();
        }
        /// <summary>
        /// Groups the property names of SyncCPS_Radio items from entry record sets by their EmType,
        /// then records for each type whether it is mandatory, and only Basic is. A type used by
        /// several items gets one list holding all their property names, so two Basic items named P
        /// and Q give Basic -&gt; [P, Q].
        /// </summary>
        private void InitSyncTypesDescription() {
            _syncTypesDescription = new SyncTypesDescription();
            foreach (var item in Find_MapOfSyncItemList_OfEntryRecSet(CommonDBConstants.DataUsageEnum.SyncCPS_Radio)) {
                if ( ! _syncTypesDescription.TypesFieldsItems.ContainsKey(item.EmType)) {
                    _syncTypesDescription.TypesFieldsItems.Add(item.EmType, new List<string>());
                }

                _syncTypesDescription.TypesFieldsItems[item.EmType].Add(item.PropertyInfoName);
            }
            foreach (var item in _syncTypesDescription.TypesFieldsItems.Keys) {
                bool isItemMandatory = false;
                if (item == SyncDataTypes.Basic) {
                    // Basic data is mandatory.
                    isItemMandatory = true;
                }

                _syncTypesDescription.Types_IfMandatory.Add(item, isItemMandatory);
            }
        }

        /// <summary>
        /// Returns the child names of the first item whose PropertyInfoName is PCIOptionFields in
        /// the VirtualRadioOptions map, or a new empty list when that map or item is absent.
        /// </summary>
        public List<string> GetPCIFieldList() {
            MapOfOneTypeOfRecset vroMap = Search_MapOfOneRecSet("VirtualRadioOptions");
            if (vroMap != null) {
                IEnumerable<MapOfSyncItem> items = vroMap.ItemsList.Where(item => "PCIOptionFields" == item.PropertyInfoName);
                if (items != null && items.Count() > 0) {
                    return items.First().ChildItemNames;
                }
            }
            return new List<string>();
        }
        private const string MapOfSyncFieldsTag = "MapOfSyncFields";
        protected void GenerateMapFromXMLFile() {
            // Resources are read from the assembly of the concrete derived type, so a subclass in
            // another assembly picks up the maps embedded there.
            Assembly currentAssembly = System.Reflection.Assembly.GetAssembly(this.GetType());
            // Every manifest resource whose name contains the tag is parsed; all other resources
            // are ignored.
            foreach (var resourceFileName in new List<string>(currentAssembly.GetManifestResourceNames().Where(name => name.Contains(MapOfSyncFieldsTag)))) {
                using (System.IO.Stream TempMapStream = EmbeddedResourceManager.GetStream(currentAssembly, resourceFileName)) {
                    MapOfOneTypeOfRecset mapOfRecSet = MapOfOneTypeOfRecset.DeserializeFromXmlStream(TempMapStream);
                    // Maps with no items are dropped and never become queryable.
                    if (mapOfRecSet.ItemsList.Count() == 0) {
                        continue;
                    }
                    string RecSetName = mapOfRecSet.BLRecSetName;

                    // Indexer assignment, so a later resource with the same BLRecSetName replaces
                    // an earlier one instead of throwing.
                    DicOf_RecSet_MapItems[RecSetName] = mapOfRecSet;
                }
            }
        }
        /// <summary>
        /// Keys are unique, so the count is 1 when the name is present and 0 otherwise; null means
        /// no map exists for that record set.
        /// </summary>
        public MapOfOneTypeOfRecset Search_MapOfOneRecSet(string RecSetName) {
            IEnumerable<KeyValuePair<string, MapOfOneTypeOfRecset>> searchResult =
                DicOf_RecSet_MapItems.Where(pair => pair.Key == RecSetName);
            if (searchResult.Count() == 1) {
                return searchResult.First().Value;
            } else {
                return null;
            }
        }
        /// <summary>
        /// Collects the maps flagged NeedSyncBackRadioSpecificFields into a new list, which is
        /// empty when none are flagged.
        /// </summary>
        public IList<MapOfOneTypeOfRecset> Search_MapOfRecSetList_ContainsRadioSpecific() {
            var searchResult =
                DicOf_RecSet_MapItems.Where(pair => pair.Value.NeedSyncBackRadioSpecificFields == true);
            IList<MapOfOneTypeOfRecset> returnValue = new List<MapOfOneTypeOfRecset>();
            foreach (var pair in searchResult) {
                returnValue.Add(pair.Value);
            }
            return returnValue;
        }
        /// <summary>
        /// Returns each item of the named map that shares a usage flag with the query and lists the
        /// child name among its ChildItemNames; the break adds each item at most once. An unknown
        /// record set or no match gives a new empty list, never null.
        /// </summary>
        public IList<MapOfSyncItem> SearchMapItem(string Query_RecSetName, string Query_ChildItemName,
            CommonDBConstants.DataUsageEnum Query_DataUsageOption) {
            if ( ! DicOf_RecSet_MapItems.ContainsKey(Query_RecSetName)) {
                return new List<MapOfSyncItem>();
            }
            var selectedItems =
                DicOf_RecSet_MapItems[Query_RecSetName].ItemsList.Where(MapItem => (Query_DataUsageOption & MapItem.DataUsage) > 0);
            List<MapOfSyncItem> searchResult = new List<MapOfSyncItem>();
            foreach (var tmpMapItem in selectedItems) {
                foreach (var tmpChildName in tmpMapItem.ChildItemNames) {
                    if (tmpChildName == Query_ChildItemName) {
                        searchResult.Add(tmpMapItem);
                        break;
                    }
                }
            }
            if (searchResult != null && searchResult.Count() > 0) {
                return searchResult;
            } else {
                return new List<MapOfSyncItem>();
            }
        }

        /// <summary>
        /// Merges the usage-filtered items of all maps marked IsEntryForSyncData into one list;
        /// non-entry maps contribute nothing.
        /// </summary>
        public IList<MapOfSyncItem> Find_MapOfSyncItemList_OfEntryRecSet(CommonDBConstants.DataUsageEnum DataUsageOption) {
            List<MapOfSyncItem> searchResult = new List<MapOfSyncItem>();
            foreach (var kvMap in DicOf_RecSet_MapItems) {
                if (kvMap.Value.IsEntryForSyncData) {
                    // all children mapitems of this top recset.
                    var selectedItems =
                        kvMap.Value.ItemsList.Where(MapItem => (DataUsageOption & MapItem.DataUsage) > 0);
                    searchResult.AddRange(selectedItems);
                }
            }
            return searchResult;
        }

        /// <summary>
        /// Copies the usage-filtered items of one map into a new list, which is empty when the
        /// record set has no map.
        /// </summary>
        public IList<MapOfSyncItem> FindMapOfSyncItemList(string RecSetName, CommonDBConstants.DataUsageEnum DataUsageOption) {
            if ( ! DicOf_RecSet_MapItems.ContainsKey(RecSetName)) {
                return new List<MapOfSyncItem>();
            }
            var selectedItems =
                DicOf_RecSet_MapItems[RecSetName].ItemsList.Where(MapItem => (DataUsageOption & MapItem.DataUsage) > 0);
            return new List<MapOfSyncItem>(selectedItems);
        }
        public IList<string> BLRecSetsList { get { return DicOf_RecSet_MapItems.Keys.ToList(); } }
        /// <summary>
        /// True when the record set's map has at least one item matching the usage mask, which
        /// defaults to SyncCPS_Radio.
        /// </summary>
        public bool IfRecSetContainsNeedSyncData(string TopRecSetName, CommonDBConstants.DataUsageEnum dataUsageEnum = CommonDBConstants.DataUsageEnum.SyncCPS_Radio) {
            IList<MapOfSyncItem> SearchedList = FindMapOfSyncItemList(TopRecSetName, dataUsageEnum);
            return SearchedList != null && SearchedList.Count > 0;
        }
        /// <summary>
        /// Virtual hook; the base rule treats any record set with matching sync items as affecting
        /// the whole configuration.
        /// </summary>
        public virtual bool IfRecordModificationImpactWholeConfigurationSync(string TopRecSetName, CommonDBConstants.DataUsageEnum dataUsageEnum = CommonDBConstants.DataUsageEnum.SyncCPS_Radio) {
            return this.IfRecSetContainsNeedSyncData(TopRecSetName, dataUsageEnum);
        }
        /*
         * CurrentRecord will be changed,
         * it will never be used again after this function against its original meaning.
         *
         * CurrentRecord will be at the top record level
         */
        public bool IfModifiedNodeNeedSync(ref IRecord CurrentRecord, string CurrentChildNodeName,
            CommonDBConstants.DataUsageEnum dataUsageEnum = CommonDBConstants.DataUsageEnum.SyncCPS_Radio) {
            // Before the loop the name is the changed child itself, which is used directly when
            // the record is already top-level. Each step up replaces it with the set being left,
            // so at the top it names the top record's direct child set. For a field changed on a
            // record in set S whose parent is top record T, one step leaves the name S and
            // CurrentRecord T.
            string TopRecSetName = CurrentChildNodeName;
            while (CurrentRecord.RecSet.RecSetType != SetType.TopSet) {
                TopRecSetName = CurrentRecord.RecSet.Name;
                CurrentRecord = CurrentRecord.RecSet.Parent as IRecord;
                // A parent that is not an IRecord ends the walk: the caller gets false and its
                // CurrentRecord is left null.
                if (CurrentRecord == null) {
                    return false;
                }
            }
            return IfMapItemExist(CurrentRecord, TopRecSetName, dataUsageEnum);
        }



        /*
         * CurrentRecord must be at TopRecSet level
         */
        private bool IfMapItemExist(IRecord CurrentRecord, string CurNodeName, CommonDBConstants.DataUsageEnum dataUsageEnum) {
            // Looks up the top record set's map and asks whether any item lists this node name as
            // a child.
            var SearchedList = SearchMapItem(CurrentRecord.RecSet.Name, CurNodeName, dataUsageEnum);
            if (SearchedList != null && SearchedList.Count != 0) {
                return true;
            } else {
                return false;
            }
        }


        public bool IfModifiedTopRecord_NeedSync(DocChangedLog changedLog,
            KeyValuePair<string, List<INode>> ValueChangedChild) {
            // The record stored under the given key must be top-level; otherwise an
            // ArgumentException naming its record set is thrown.
            if ( changedLog.ValueChangeRecords[ValueChangedChild.Key].RecSet.RecSetType != SetType.TopSet) {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "'{0}': ValueChangedChild.Key.RecSet.RecSetType != SetType.TopSet", changedLog.ValueChangeRecords[ValueChangedChild.Key].RecSet.Name));
            }
            // Returns true at the first changed child found in the map, always checked against
            // SyncCPS_Radio usage; false when none match or the list is empty.
            foreach (var tmpChildNode in ValueChangedChild.Value) {
                IRecord tmpVCtopRecord = changedLog.ValueChangeRecords[ValueChangedChild.Key];
                if (IfMapItemExist(tmpVCtopRecord, tmpChildNode.Name, CommonDBConstants.DataUsageEnum.SyncCPS_Radio)) {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Flattens the items of every radio-convert record set into one list.
        /// </summary>
        public IList<MapOfSyncItem> Search_RadioConvert_Items() {
            var radioRecSets = Search_RadioConvert_RecSets();
            List<MapOfSyncItem> RadioConvertItems = new List<MapOfSyncItem>();
            foreach (var recItem in radioRecSets) {
                RadioConvertItems.AddRange(recItem.ItemsList);
            }
            return RadioConvertItems;
        }
        public IList<MapOfOneTypeOfRecset> Search_RadioConvert_RecSets() {
            IList<MapOfOneTypeOfRecset> radioConvertRecSets = new List<MapOfOneTypeOfRecset>();
            foreach (var pair in DicOf_RecSet_MapItems) {
                MapOfOneTypeOfRecset tmpRecTypeMap = pair.Value;
                // Only maps that hold radio-specific data and no configuration-specific data
                // qualify.
                if (tmpRecTypeMap.ContainsRadioSpecific && ( ! tmpRecTypeMap.ContainsConfigSpecific)) {
                    radioConvertRecSets.Add(tmpRecTypeMap);
                }
            }
            return radioConvertRecSets;
        }
        public List<MapOfSyncItem> Search_EmbeddedRecSetItemsOfConfigNode() {
            List<MapOfSyncItem> embeddedRecSetItems = new List<MapOfSyncItem>();
            foreach (var tmpPair in DicOf_RecSet_MapItems) {
                // The Radios map is skipped, so only the other maps contribute embedded record-set
                // items.
                if (tmpPair.Value.BLRecSetName == "Radios") {
                    continue;
                }
                var tmpSelectedEmbeddedRecSetItems = tmpPair.Value.ItemsList.Where(MapItem => (MapItem.ItemType == MapItemType.EmbeddedRecSet));
                embeddedRecSetItems.AddRange(tmpSelectedEmbeddedRecSetItems);
            }
            return embeddedRecSetItems;
        }

        public string Name { get { return "SyncMapHandler"; } }

        /// <summary>
        /// Built once in the constructor; this getter returns that same instance each time.
        /// </summary>
        public SyncTypesDescription syncTypesDescription {
            get {
                return _syncTypesDescription;
            }
        }
    }
}
