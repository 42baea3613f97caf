/*
 * Caches DB set structures and set name lists read from the repository, per product type, so each
 * is loaded once. InitSharedSetList builds the shared and global name lists together on first
 * request. Init builds the set structure and full-path dictionaries together; it loads the shared
 * list itself and walks every shared set and the RefSets beneath it. All static dictionaries are
 * read and filled under one lock object. Monitor locks are reentrant, so the nested locks these
 * methods take on one thread do not block.
 */
using BL.Constructor.Interface;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.DBNodeOperation;
using BL.RFHooks;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BL.Constructor.Service
{
    /// <summary>
    /// Cache data structures to avoid DBLoad action everytime
    /// </summary>
    internal class StructureCache
    {
        /// <summary>
        /// Per product type: set name to DB structure, holding the "Configs" root and every set
        /// reached from the shared list.
        /// </summary>
        private static Dictionary<PACType, SetStructureDic> setsStructure = new Dictionary<PACType, SetStructureDic>();
        /// <summary>
        /// Per product type: set name to slash-joined path, filled alongside setsStructure.
        /// </summary>
        private static Dictionary<PACType, Dictionary<string, string>> setFullPath = new Dictionary<PACType, Dictionary<string, string>>();
        /// <summary>
        /// Per product type: alphabetically sorted names of visible top sets.
        /// </summary>
        private static Dictionary<PACType, List<string>> sharedSets = new Dictionary<PACType, List<string>>();
        /// <summary>
        /// Per product type: names of sets with Global or LowestGlobal nature, in load order.
        /// </summary>
        private static Dictionary<PACType, List<string>> globalSharedSets = new Dictionary<PACType, List<string>>();

        private static object lockObj = new object();

        public static List<string> GetSharedSets(PACType pacType)
        {
            var tempSet = GetAllSharedSets(pacType);
            // Filtering runs on each call and returns a new list, so callers may change it without
            // touching the cache.
            return FilterNotSupporttedSet(pacType, tempSet);
        }

        private static List<string> GetAllSharedSets(PACType pacType)
        {
            lock (lockObj)
            {
                LoadSharedSetList(pacType);
                return sharedSets[pacType];
            }
        }

        private static List<string> FilterNotSupporttedSet(PACType pacType, List<string> setNames)
        {
            List<string> sharedSets = new List<string>();
            foreach (var set in setNames)
            {
                // Looks the set up by name alone when the dictionary has that key, otherwise
                // through the indexer that also takes the product type.
                DBNode relatedNode = GetSetsStructureWithoutChildNode(pacType).ContainsKey(set) ? GetSetsStructureWithoutChildNode(pacType)[set] : GetSetsStructureWithoutChildNode(pacType)[set, pacType];
                //filter unsurpported set
                var originalVersionDic = OriginalVersionUtility.GetRecsetOriginalVerion(pacType, (ProductFamily)relatedNode.ProductFamily, set);
                // Sets whose original version is not supported for their product family are
                // dropped.
                if (OriginalVersionUtility.CheckRecsetIfSupportted((ProductFamily)relatedNode.ProductFamily, originalVersionDic))
                {
                    sharedSets.Add(set);
                }
            }
            return sharedSets;
        }

        public static List<string> GetGlobalSets(PACType pacType)
        {
            var tempSet = GetAllGlobalSets(pacType);
            return FilterNotSupporttedSet(pacType, tempSet);
        }

        /// <summary>
        /// Unlike GetGlobalSets, returns the cached list itself, unfiltered.
        /// </summary>
        public static List<string> GetAllGlobalSets(PACType pacType)
        {
            lock (lockObj)
            {
                LoadSharedSetList(pacType);
                return globalSharedSets[pacType];
            }
        }

        private static void LoadSharedSetList(PACType pacType)
        {
            if (!sharedSets.ContainsKey(pacType))
            {
                lock (lockObj)
                {
                    // Checked again inside the lock, so only one thread builds the lists for a
                    // product type.
                    if (!sharedSets.ContainsKey(pacType))
                    {
                        InitSharedSetList(pacType);
                    }
                }
            }
        }

        /// <summary>
        /// Given a SRecSetName, CalFullPath for this Set
        /// like ActiveCalibrationCommonDsp, corresponding full path is BaseConfiguration/ActiveCalibrationCommonDsp
        /// </summary>
        public static Dictionary<string, string> GetSetFullPath(PACType pacType)
        {
            lock (lockObj)
            {
                // Init fills both setFullPath and setsStructure, so a miss in either triggers the
                // same build.
                if (!setFullPath.ContainsKey(pacType))
                {
                    Init(pacType);
                }
                return setFullPath[pacType];
            }
        }

        public static SetStructureDic GetSetsStructureWithoutChildNode(PACType pacType)
        {
            lock (lockObj)
            {
                if (!setsStructure.ContainsKey(pacType))
                {
                    Init(pacType);
                }
                return setsStructure[pacType];
            }
        }

        public static DBNode GetStructureWithChildNode(string setName, PACType curPac)
        {
            lock (lockObj)
            {
                
                // This is the cached instance, so RefSet children filled in below stay in the
                // cache for later callers.
                var node = GetSetsStructureWithoutChildNode(curPac)[setName, curPac];

                using (RetrieveConfigFullStructVisitor visitor = new RetrieveConfigFullStructVisitor(curPac))
                {
                    try
                    {
                        node.AcceptInternal(visitor);
                    }
                    catch (Exception ex)
                    {
                        // A failure while filling children is logged and not rethrown; the node is
                        // returned with whatever children were filled.
                        var sb = new StringBuilder();
                        sb.AppendLine("GetStructureWithChildNode meet exception and swallowed up");
                        sb.AppendFormat(CultureInfo.InvariantCulture, "Exx Message {0}, CallStack: {1}", ex.Message, ex.StackTrace);
                        LogManager.GetLogger("Exception_Logger").Error(sb.ToString());
                    }
                }

                return node;
            }
        }

        private static void Init(PACType pacType)
        {
            // The first FixedSizeTable manifest entry becomes the root structure stored under
            // "Configs".
            var setNameList = RFHandlerFactory.Instance().GetRepositoryManager(pacType).GetManifest(MetaDataType.FixedSizeTable);
            var node = RFHandlerFactory.Instance().GetRepositoryManager(pacType).GetResourceData<DBNode>(setNameList[0]);

            StructureCache.AppendCommonProperty(node); //append common property as system required
            SetStructureDic tempSetStructure = new SetStructureDic();
            tempSetStructure.Add("Configs", node);

            Dictionary<string, string> tempSetFullPath = new Dictionary<string, string>();

            // Loads every shared set and, recursively, the sets referenced beneath them, filling
            // both temporary dictionaries.
            RecursiveRecSet(pacType, GetAllSharedSets(pacType), tempSetStructure, tempSetFullPath);

            // Published only after the walk; an exception during it leaves neither dictionary
            // holding this product type, so the next call tries again.
            setsStructure.Add(pacType, tempSetStructure);
            setFullPath.Add(pacType, tempSetFullPath);
        }

        private static void InitSharedSetList(PACType pacType)
        {
            List<string> setNameList = new List<string>();
            List<string> globalSetNameList = new List<string>();

            var setNamelistForPac = RFHandlerFactory.Instance().GetRepositoryManager(pacType).GetManifest(MetaDataType.VarSizedTable);
            var setNameForCommon = RFHandlerFactory.Instance().GetCommonRepositoryManager().GetManifest(MetaDataType.VarSizedTable);

            foreach (var setResourceName in setNamelistForPac)
            {
                var node = RFHandlerFactory.Instance().GetRepositoryManager(pacType).GetResourceData<DBNode>(setResourceName);
                AddTopSet(setNameList, pacType, node);
                AddGlobalSet(globalSetNameList, pacType, node);
            }
            foreach (var setResourceName in setNameForCommon)
            {
                var node = RFHandlerFactory.Instance().GetCommonRepositoryManager().GetResourceData<DBNode>(setResourceName);
                // A common repository set counts only when its product family mask overlaps the
                // families of this product type.
                if ((node.ProductFamily & (int)pacType.GetProductFamiliesEnum()) != 0)
                {
                    AddTopSet(setNameList, pacType, node);
                    AddGlobalSet(globalSetNameList, pacType, node);
                }
            }
            // sort ShareableSet by alphabetical order.
            setNameList.Sort();

            // Only the top set list is sorted; the global list keeps manifest order, with product
            // repository sets before common ones.
            globalSharedSets.Add(pacType, globalSetNameList);
            sharedSets.Add(pacType, setNameList);
        }

        private static void AddTopSet(List<string> setNameList, PACType pacType, DBNode setNode)
        {
            // A top set must be containment or aggregation, not implicit,
            // strict-reference-for-import or out-of-box configuration. It must also be visible and
            // pass PhoenixTempRemove.IsTopSetUIVisbile for this product type.
            if ((setNode.Type == RelationShipType.Containment.ToString() || setNode.Type == RelationShipType.Aggregation.ToString()) &&
            setNode.Nature != NatureType.Implicit.ToString() && setNode.Nature != NatureType.StrictReferenceSetForImport.ToString() && setNode.Nature != NatureType.OutOfBoxConfiguration.ToString()
           && setNode.IsVisible && PhoenixTempRemove.IsTopSetUIVisbile(pacType, setNode))
            {
                setNameList.Add(setNode.Name);
            }
        }

        private static void AddGlobalSet(List<string> globalSetNameList, PACType pacType, DBNode setNode)
        {
            //update the global shared set vurieable.
            if (setNode.Nature == NatureType.Global.ToString() || setNode.Nature == NatureType.LowestGlobal.ToString())
            {
                globalSetNameList.Add(setNode.Name);
            }
        }


        public static DBNode GetStructureFromEmbeddedResource(PACType pacType, string setName)
        {
            string setPath = string.Empty;
            DBNode node = null;
            List<string> CommonGlobalChildSetList = new List<string>() { "VirtualRadioModel", "VirtualRadioOptions" };
            // The two virtual radio sets get a product-type prefix, e.g. "VirtualRadioModel" on
            // PCPACType becomes "PCR.VirtualRadioModel". Other product types keep the bare name.
            if (CommonGlobalChildSetList.Contains(setName))
            {
                switch (pacType)
                {
                    case PACType.XTSPACType:
                    case PACType.VHF_UHFPACType:
                    case PACType.Mix_VHF_UHFPACType:
                        {
                            setName = "Common." + setName;
                            break;

                        }
                    case PACType.PCPACType:
                        {
                            setName = "PCR." + setName;
                            break;
                        }
                }
            }

            // For types other than VarSizedTable, the product repository is searched first for an
            // entry containing the name between dots, so "X" matches "a.X.b" but not "a.XY.b".
            if (GlobalConst.GetMetaDataType(setName) != MetaDataType.VarSizedTable)
            {
                setPath = RFHandlerFactory.Instance().GetRepositoryManager(pacType).GetManifest(GlobalConst.GetMetaDataType(setName)).FirstOrDefault(t => t.Contains("." + setName + "."));
            }

            // VarSizedTable sets, and names not found in the product repository, are loaded from
            // the common repository.
            if (string.IsNullOrEmpty(setPath))
            {
                setPath = RFHandlerFactory.Instance().GetCommonRepositoryManager().GetManifest(GlobalConst.GetMetaDataType(setName)).FirstOrDefault(t => t.Contains("." + setName + "."));
                node = RFHandlerFactory.Instance().GetCommonRepositoryManager().GetResourceData<DBNode>(setPath);
            }
            else
            {
                node = RFHandlerFactory.Instance().GetRepositoryManager(pacType).GetResourceData<DBNode>(setPath);
            }
            return node;
        }

        /// <summary>
        /// recursive RecSets that Structure referenced
        /// </summary>
        /// <param name="tempStructure"></param>
        private static void RecursiveRecSet(PACType pacType, List<string> refSets, Dictionary<string, DBNode> tempStructure, Dictionary<string, string> tempSetFullPath)
        {
            foreach (var recSetName in refSets)
            {
                // Sets already present are skipped; this stops cycles among RefSets and gives a
                // set reached twice the path of its first visit.
                if (!tempStructure.ContainsKey(recSetName))
                {
                    DBNode node = GetStructureFromEmbeddedResource(pacType, recSetName);
                    StructureCache.AppendCommonProperty(node);
                   
                    tempStructure.Add(recSetName, node);
                    //calculate the RecSet Path
                    var paths = SetFullPathcalculator.Calculate(tempStructure, recSetName, node.Type);
                    tempSetFullPath.Add(recSetName, string.Join("/", paths.ToArray()));

                    List<string> subRecSetName = new List<string>();
                    // Only RefSet children of the node's first child are followed.
                    foreach (DBNode child in node.ChildNodesList[0].ChildNodesList)
                    {
                        if (child is RefSet)
                        {
                            subRecSetName.Add(child.Name);
                        }
                    }
                    RecursiveRecSet(pacType, subRecSetName, tempStructure, tempSetFullPath);
                    // Drops this set's name from the shared path once its subtree is done, so its
                    // siblings get the parent's path.
                    SetFullPathcalculator.UpdatePathForRecursive();
                }
            }
        }

        public static void AppendCommonProperty(DBNode node)
        {
            foreach (var tempDic in CommonProperty.SetCommonProperty)
            {
                //copy common property to ResPackData
                DBNode tempField = new DBField()
                {
                    Name = tempDic.Key,
                    Type = tempDic.Value,
                };
                // Fields are added in place to the first child's list, once per call.
                node.ChildNodesList[0].ChildNodesList.Add(tempField);
            }
        }

    }

    /// <summary>
    /// Keeps one static path stack shared by all product types. Each Calculate must be paired with
    /// an UpdatePathForRecursive after the subtree, as RecursiveRecSet does under StructureCache's
    /// lock.
    /// </summary>
    public class SetFullPathcalculator
    {
        static List<string> path = new List<string>();
        public static List<string> Calculate(Dictionary<string, DBNode> tempStructure, string refSetName, string setType)
        {
            if (setType == RelationShipType.Containment.ToString() || setType == RelationShipType.Aggregation.ToString())
            {
                // A containment or aggregation set starts a fresh path; any other type extends the
                // current one.
                path = new List<string>();
            }
            path.Add(refSetName);
            // The shared list itself is returned, so callers must copy it before the next call
            // changes it; RecursiveRecSet joins it into a string at once.
            return path;
        }

        public static void UpdatePathForRecursive()
        {
            // Popping an empty path does nothing.
            if (path.Count > 0)
            {
                path.RemoveAt(path.Count - 1);
            }
        }
    }
}
