/*
 * Keeps, for each record set name seen in a document, the chain of sets from its top set down, and
 * uses that chain to build path strings, find every live instance of a set and total embedded-set
 * pools. UpdateDicSet fills the chain dictionary, and the document mode comes from the first set
 * recorded; the path builders and collection walkers only read it. Pool totals for embedded sets
 * are cached per name in a second dictionary, filled lazily by GetEmSetCurrentPoolNumber and
 * refreshed by ReCalCulateSpeEmSetCurrentPoolNumber, which notifies the document when a threshold
 * appears or changes. RemoveTopSetFromDicSet drops entries from both dictionaries together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Pritatro.Common.CustomException;

using BL.Core.Interface;
using BL.Utility;

namespace BL.Core
{
    /// <summary>
    /// One step of a set chain: the set's name and whether its original maximum count exceeds one,
    /// which decides the index placeholder written after it in built paths.
    /// </summary>
    [DataContract]
    public class SetData
    {
        [DataMember]
        public string SetName = string.Empty;

        [DataMember]
        public bool IsMultiple = false;

        public SetData(string setName, bool isMulitple)
        {
            IsMultiple = isMulitple;
            SetName = setName;
        }
    }

    /// <summary>
    /// Cached pool total of one embedded set, with the number of the top record where the running
    /// total first went over the limit, or -1 when it never did.
    /// </summary>
    [DataContract(IsReference = true)]
    public class CurPoolData
    {
        [DataMember]
        public int CurPoolNum;

        [DataMember]
        public int TopRecordThreshold = -1;

        public CurPoolData(int curPoolNum, int topRecordThreshold)
        {
            CurPoolNum = curPoolNum;

            TopRecordThreshold = topRecordThreshold;
        }
    }

    /// <summary>
    /// Collects the chain of a set while it is driven from the leaf set up to the top; inserting
    /// each set at index 0 leaves the list ordered top set first.
    /// </summary>
    public class ConstructSetDataVisitor : Visitor
    {
        private IList<SetData> _SetDataList = new List<SetData>();

        public override void VisitRecSet(IRecSet set)
        {
            SetData data = new SetData(set.Name, (set.MaxNumOriginal > 1));
            _SetDataList.Insert(0, data); //reverse the path
        }

        public IList<SetData> Result
        {
            get
            {
                return _SetDataList;
            }
        }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class DocSetPathManager
    {
        /// <summary>
        /// Set name to its chain, top set first; a non-embedded set maps to a one-entry list
        /// holding only itself, so a count above one is treated as embedded.
        /// </summary>
        [DataMember]
        private IDictionary<string, IList<SetData>> _dicSetData = new Dictionary<string, IList<SetData>>();

        /// <summary>
        /// Pool cache keyed by embedded set name; entries are created on first request and
        /// refreshed on recalculation.
        /// </summary>
        [DataMember]
        private IDictionary<string, CurPoolData> _curDocPoolData = new Dictionary<string, CurPoolData>();

        /// <summary>
        /// Mode of the document whose set was recorded first; in RFDE mode paths of sets outside
        /// the Radios top set are placed under /Configs[0].
        /// </summary>
        [DataMember]
        private DocMode _docMode;

        public void Clear()
        {
            _dicSetData.Clear();
            _dicSetData = null;
        }

        /// <summary>
        /// Records the set path of the given record set. Each set name is recorded only once;
        /// generic sets are not recorded.
        /// </summary>
        /// <param name="recSet"></param>
        public void UpdateDicSet(IRecSet recSet)
        {
            // Only a set recorded into an empty dictionary fixes the mode; after
            // RemoveTopSetFromDicSet empties it, the next recorded set sets it again.
            if (_dicSetData.Count == 0)
            {
                _docMode = recSet.Document.DocMode;
            }
            if (_dicSetData.Keys.Contains(recSet.Name))
            {
                return;
            }
            if (recSet.RecSetType == SetType.GENERIC)
            {
                return;
            }

            // Embedded sets get the chain built by walking from this set up to its top set; any
            // other non-generic set is stored as a one-entry chain of itself.
            if (recSet.RecSetType == SetType.EMBEDDED)
            {
                using (ConstructSetDataVisitor visitor = new ConstructSetDataVisitor())
                {
                    recSet.AcceptFromLeaf2Top(visitor);
                    _dicSetData.Add(recSet.Name, visitor.Result);
                }
            }
            else
            {
                SetData data = new SetData(recSet.Name, (recSet.MaxNumOriginal > 1));
                _dicSetData.Add(recSet.Name, new List<SetData> { data });
            }
        }

        /// <summary>
        /// Removes every set whose chain starts at the given top set, which includes that top set
        /// itself, and drops their cached pool data as well.
        /// </summary>
        public void RemoveTopSetFromDicSet(string setTypeName)
        {
            // Keys are gathered first because removing from a dictionary while enumerating its
            // keys throws InvalidOperationException.
            IList<string> needToModifyItems = new List<string>();
            foreach (string key in _dicSetData.Keys)
            {
                IList<SetData> lstPath = _dicSetData[key];
                if (lstPath[0].SetName == setTypeName)
                {
                    needToModifyItems.Add(key);
                }
            }

            foreach (string item in needToModifyItems)
            {
                _dicSetData.Remove(item);
                _curDocPoolData.Remove(item);
            }
        }

        /// <summary>
        /// Returns every recorded set whose chain contains parentSetName at any level; a recorded
        /// top set's chain holds only itself, so passing a top set's name returns that top set too.
        /// </summary>
        public IList<string> GeAlltEmSetstUnderParentSet(string parentSetName)
        {
            IList<string> embeddedSetsUnderParentSet = new List<string>();
            foreach (string key in _dicSetData.Keys)
            {
                IList<SetData> lstPath = _dicSetData[key];
                if (lstPath.Any(item => item.SetName == parentSetName))
                {
                    embeddedSetsUnderParentSet.Add(key);
                }
            }

            return embeddedSetsUnderParentSet;
        }

        /// <summary>
        /// Returns null for an unrecorded name; otherwise every instance of the set found beneath
        /// this one top record.
        /// </summary>
        public IList<IRecSet> GetEmbeddedSetFromTopRecord(IRecord topRecord, string setTypeName)
        {
            if (!_dicSetData.Keys.Contains(setTypeName))
            {
                return null;
            }
            IList<SetData> setPath = _dicSetData[setTypeName];
            return this.GetSetCollectionFromTopRecord(topRecord, setPath);

        }

        /// <summary>
        /// Dispatches by the start node: the document root walks from the top set through all its
        /// records, a record walks only beneath itself, and any other node throws. An unrecorded
        /// setName makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public IList<IRecSet> GetSetCollectionInternal(INode rootNode, string setName)
        {
            IList<SetData> setPath = _dicSetData[setName];
            if (rootNode.IsTheRootNode())
            {
                return GetSetCollectionFromRoot(rootNode, setPath);
            }

            if (rootNode is IRecord)
            {
                return GetSetCollectionFromTopRecord(rootNode as IRecord, setPath);
            }

            throw new CommonException(CommonErrorCode.InvalidParameters, "GetSetCollectionInternal Error");

        }

        /// <summary>
        /// Refreshes cached pool totals after an embedded set changes; non-embedded sets are
        /// ignored.
        /// </summary>
        public void ReCalCulateSpeEmSetCurrentPoolNumber(IRecSet emSet)
        {
            if (emSet.RecSetType != SetType.EMBEDDED)
            {
                return;
            }

            //if the embedded set is under the weak type pool, need to calcuate the overall itemtype embedded set number.
            if (emSet.IsEmbeddedWeakTypePool)
            {
                // Every embedded set name listed by the parent record is refreshed, each starting
                // from the document root.
                BLRecord parentRecord = emSet.Parent as BLRecord;
                IList<string> allEmSetUnderTopRecord = parentRecord.GetEmSetNameList();
                foreach (string setName in allEmSetUnderTopRecord)
                {
                    UpdateDicCurrentPool(emSet.Document.Root, setName);
                }
            }
            else
            {
                UpdateDicCurrentPool(emSet.Document.Root, emSet.Name);
            }
        }

        /// <summary>
        /// Returns the cached pool total and threshold, computing and caching them on first
        /// request; a first computation that finds a threshold also notifies the document. Later
        /// calls never recompute, so values stay as cached until
        /// ReCalCulateSpeEmSetCurrentPoolNumber runs.
        /// </summary>
        public int GetEmSetCurrentPoolNumber(INode root, string emSetName, out int topRecordThres)
        { 
            if (!_curDocPoolData.Keys.Contains(emSetName))
            {
                topRecordThres = -1;
                int pool = CalculateCurrentPoolNumberOfEmSet(root, emSetName,ref topRecordThres);
                _curDocPoolData.Add(new KeyValuePair<string, CurPoolData>(emSetName, new CurPoolData(pool,topRecordThres)));
                if (topRecordThres != -1)
                {
                    (root.Document as IBLDocumentHelper).NotifyNewEMSetExceedsMaxPoolNum(emSetName);
                }
            }
            topRecordThres = _curDocPoolData[emSetName].TopRecordThreshold;
            return _curDocPoolData[emSetName].CurPoolNum;
        }

        /// <summary>
        /// True only if every cached pool name is a recorded set with a chain longer than one; a
        /// cached name missing from the chain dictionary makes IfSetIsEmbeddedSet throw.
        /// </summary>
        public bool CheckEmSetCurrentPoolData()
        {
            foreach (string setName in _curDocPoolData.Keys)
            {
                if (!IfSetIsEmbeddedSet(setName))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Refreshes the set, then each set named in the first instance's share list that is
        /// recorded and is not the set itself; the first instance's list stands for all instances.
        /// </summary>
        private void UpdateDicCurrentPool(INode root, string setName)
        {
            UpdateCurrentPoolPerSet(root, setName);

            IList<IRecSet> recsets = this.GetSetCollectionInternal(root, setName);
            if (recsets.Count > 0 && recsets[0].ShareRecNumSetLst != null)
            {
                foreach (string item in recsets[0].ShareRecNumSetLst)
                {
                    string setName1 = item;
                    if (_dicSetData.ContainsKey(setName1))
                    {
                        if (setName1 != setName)
                        {
                            UpdateCurrentPoolPerSet(root, setName1);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Recomputes one set's pool and stores it in place. For an existing entry the document is
        /// notified whenever the new threshold differs from the cached one, including a return to
        /// -1; a new entry is added without notification.
        /// </summary>
        private void UpdateCurrentPoolPerSet(INode root, string setName)
        {
            //notice that we only need top record threshold in specified situation
            int topRecordThres = -1;
            int pool = CalculateCurrentPoolNumberOfEmSet(root, setName, ref topRecordThres);
            if (_curDocPoolData.Keys.Contains(setName))
            {
                _curDocPoolData[setName].CurPoolNum = pool;
                if (_curDocPoolData[setName].TopRecordThreshold != topRecordThres)
                {
                    (root.Document as IBLDocumentHelper).NotifyNewEMSetExceedsMaxPoolNum(setName);
                }
                _curDocPoolData[setName].TopRecordThreshold = topRecordThres;
            }
            else
            {
                _curDocPoolData.Add(new KeyValuePair<string, CurPoolData>(setName, new CurPoolData(pool,topRecordThres)));
            }

        }

        /// <summary>
        /// Sums the record counts of every instance of the set and, in RFDE mode, of every instance
        /// of the other sets in the first instance's share list. topRecordThres is set once, at the
        /// first embedded instance where the running sum passes that instance's MaxPoolNum.
        /// Example: instances with 3 and 4 records and MaxPoolNum 5 give a total of 7, and the
        /// threshold takes the second instance's top record number because 7 is the first sum above
        /// 5.
        /// </summary>
        private int CalculateCurrentPoolNumberOfEmSet(INode root, string emSetName,ref int topRecordThres)
        {
            int pool = 0;
            List<IRecSet> recSetsToCalculate = new List<IRecSet>();
            IList<IRecSet> recsets = this.GetSetCollectionInternal(root, emSetName); 
            recSetsToCalculate.AddRange(recsets);

            if (recSetsToCalculate != null && recsets.Count > 0 && root.Document.DocMode == DocMode.RFDE && recsets[0].ShareRecNumSetLst != null)
            {
                foreach (string setName in recsets[0].ShareRecNumSetLst)
                {
                    if (string.Compare(setName, emSetName, StringComparison.Ordinal) != 0)
                    {
                        recSetsToCalculate.AddRange(this.GetSetCollectionInternal(root, setName));
                    }
                }
            }

            if (recSetsToCalculate != null)
            {
                foreach (IRecSet recSetTmp in recSetsToCalculate)
                {
                    BLRecSet recordSet = recSetTmp as BLRecSet;
                    // Weak type pool instances contribute the total over all weak type sets of
                    // their record instead of their own count.
                    if (recordSet.IsEmbeddedWeakTypePool)
                    {
                        pool += recordSet.GetTotalNumOfEmWeakTypeSetOfOneRecord();
                    }
                    else
                    {
                        pool += recSetTmp.TotalNum;
                    }
                    if ((pool > recordSet.MaxPoolNum) && (topRecordThres == -1) && (recordSet.RecSetType == SetType.EMBEDDED))
                    {
                        // If the top record's number cannot be read, 0 is stored so the threshold
                        // still differs from -1.
                        try
                        {
                            topRecordThres = recordSet.TopRecord.RecNum;
                        }
                        catch
                        {
                            topRecordThres = 0;
                        }
                    }
                }
            }
            return pool;
        }

        /// <summary>
        /// Accepts only a record that belongs directly to the chain's top set and a chain with at
        /// least one set below it, then walks the remaining names beneath that record.
        /// </summary>
        private IList<IRecSet> GetSetCollectionFromTopRecord(IRecord topRecord, IList<SetData> setList)
        {
            //SetPath maybe starts with the topsetname.
            if (topRecord.Parent.Name != setList[0].SetName || setList.Count == 1)
            {
                throw new CommonException(CommonErrorCode.InvalidParameters, "GetSetCollectionFromTopRecord: From top Record only");
            }

            List<IRecSet> setList1 = new List<IRecSet>();
            Queue<SetData> queueSetName = new Queue<SetData>();
            // Index 0 is the top set the record already sits in, so the walk starts at the next
            // name.
            for (int i = 1; i < setList.Count; i++)
            {
                queueSetName.Enqueue(setList[i]);
            }

            setList1.AddRange(GetSetCollectionInternal(topRecord, queueSetName));
            return setList1;
        }

        /// <summary>
        /// A one-entry chain yields just the top set. Otherwise each top record walks the rest of
        /// the chain and the results are concatenated in record order.
        /// </summary>
        private IList<IRecSet> GetSetCollectionFromRoot(INode rootNode, IList<SetData> setList)
        {
            List<IRecSet> setCollection = new List<IRecSet>();
            IRecSet topSet = (rootNode as BLNode).GetTopRecSetOfCurrentDocument(setList[0].SetName);

            if (setList.Count == 1)
            {
                setCollection.Add(topSet);
                return setCollection;
            }

            Queue<SetData> queueSetName = new Queue<SetData>();
            for (int i = 1; i < setList.Count; i++)
            {
                queueSetName.Enqueue(setList[i]);
            }
            foreach (IRecord topRecord in (topSet as BLRecSet).recArray)
            {
                // Each record gets its own copy of the queue because the walk dequeues from it;
                // sharing one queue would leave later records with a shortened path.
                Queue<SetData> queueNew = new Queue<SetData>(queueSetName);
                setCollection.AddRange(this.GetSetCollectionInternal(topRecord, queueNew));
            }

            return setCollection;
        }

        public bool IsSetInDocument(string setTypeName)
        {
            return _dicSetData.Keys.Contains(setTypeName);
        }
      
        public bool IsEmSetUnderMasterSet(string masterSet, string emSet)
        {

            if (!_dicSetData.Keys.Contains(emSet))
            {
                return false;
            }
            IList<SetData> lstSetData = _dicSetData[emSet];
            return lstSetData.Any(item => item.SetName == masterSet);

        }

        /// <summary>
        /// A chain longer than one means the set lies below a top set; an unrecorded name throws
        /// instead of returning false.
        /// </summary>
        public bool IfSetIsEmbeddedSet(string setName)
        {
            if (!_dicSetData.Keys.Contains(setName))
            {
                throw new CommonException(CommonErrorCode.InvalidParameters, " set name error");
            }
            return _dicSetData[setName].Count > 1;
        }

        /// <summary>
        /// Takes the next name off the queue and finds that child set of the record; an absent
        /// child throws. At the last name the set is returned even when empty; otherwise each of
        /// its records repeats the step with a copy of the remaining queue, and a set with no
        /// records contributes nothing.
        /// </summary>
        private IList<IRecSet> GetSetCollectionInternal(IRecord pNode, Queue<SetData> setPath)
        {
            SetData data = setPath.Dequeue();
            IRecSet rset = pNode.GetChild(data.SetName) as IRecSet;
            List<IRecSet> setList = new List<IRecSet>();
            if (rset == null)
            {
                throw new CommonException(CommonErrorCode.InvalidParameters, "Set name error");
            }

            if (setPath.Count == 0)
            {
                setList.Add(rset);
                return setList;
            }

            if (rset.TotalNum == 0)
            {
                return setList;
            }

            foreach (IRecord chiRecord in (rset as BLRecSet).recArray)
            {
                Queue<SetData> queueNew = new Queue<SetData>(setPath);
                setList.AddRange(GetSetCollectionInternal(chiRecord, queueNew));
            }
            return setList;
        }

        /// <summary>
        /// Writes a slash before each set name; after a set comes [%d] if it can hold several
        /// records or [0] if it holds one, and the last set gets no index. Example: chain A
        /// (multiple), B (single), C gives /A[%d]/B[0]/C.
        /// </summary>
        private string ConstructPath(IList<SetData> lstData)
        {
            string strPath = string.Empty;
            string startBrackets = string.Empty;
            for (int i = 0; i < lstData.Count; i++)
            {
                SetData pair = lstData[i];
                strPath = strPath + startBrackets + "/" + pair.SetName;
                if (pair.IsMultiple)
                {
                    startBrackets = "[%d]";
                }
                else
                {
                    startBrackets = "[0]";
                }
            }
            return strPath;
        }

        /// <summary>
        /// Same shape as ConstructPath but writes [%d] after every set except the last whatever its
        /// count; the chain A, B, C gives /A[%d]/B[%d]/C.
        /// </summary>
        private string ConstructDefaultPath(IList<SetData> lstData)
        {
            string strPath = string.Empty;
            string startBrackets = string.Empty;
            for (int i = 0; i < lstData.Count; i++)
            {
                SetData pair = lstData[i];
                strPath = strPath + startBrackets + "/" + pair.SetName;
                startBrackets = "[%d]";
            }
            return strPath;
        }

        /// <summary>
        /// Returns the set instance for a top set name, or null for an unknown name or, in RFDE
        /// mode, a missing /Configs[0] node; an embedded set name throws.
        /// </summary>
        public IRecSet GetTopRecSet(INode rootNode, string setTypeName)
        {
            IRecSet toppest = null;
            if (!_dicSetData.Keys.Contains(setTypeName))
            {
                return null;
            }

            IList<SetData> lstSetData = _dicSetData[setTypeName];
            if (lstSetData.Count > 1)
            {
                throw new CommonException(CommonErrorCode.WrongTypeOfRecordSet, string.Format(CultureInfo.InvariantCulture,"{0} is not top set,   shall thrown exception", setTypeName));
            }
            // In RFDE mode Radios sits directly under the root and every other top set sits under
            // the first Configs record.
            if (_docMode == DocMode.RFDE)    
            {
                if (setTypeName == "Radios")
                {
                    toppest = rootNode.GetChild(setTypeName) as IRecSet;
                }
                else
                {
                    INode node = (rootNode as INodePath).GetNode("/Configs[0]");
                    if (node == null)
                    {
                        return null;
                    }

                    toppest = node.GetChild(setTypeName) as IRecSet;
                }
            }
            else
            {
                toppest = rootNode.GetChild(setTypeName) as IRecSet;
            }
            return toppest;
        }

        /// <summary>
        /// Writes the chain as names each marked [M] for multiple or [S] for single, such as
        /// A[M]B[S]; an unrecorded name gives an empty string.
        /// </summary>
        public string GetSetPathForTest(string setTypeName)
        {
            if (_dicSetData.Keys.Contains(setTypeName))
            {
                IList<SetData> lstData = _dicSetData[setTypeName];
                string strPath = string.Empty;
                foreach (SetData set in lstData)
                {
                    strPath = strPath + set.SetName;
                    if (set.IsMultiple)
                    {
                        strPath = strPath + "[M]";
                    }
                    else
                    {
                        strPath = strPath + "[S]";
                    }
                }
                return strPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// The chain's first entry is the top set; an unrecorded name gives an empty string.
        /// </summary>
        public string GetTopSetNameOfEmSet(string emSetType)
        {
            if (_dicSetData.Keys.Contains(emSetType))
            {
                return _dicSetData[emSetType][0].SetName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the indexed path of a recorded set, prefixed with /Configs[0] in RFDE mode
        /// unless its top set is Radios, such as /Configs[0]/A[%d]/B; an unrecorded name is
        /// returned unchanged.
        /// </summary>
        public string GetSetPath(string setTypeName)
        {

            if (_dicSetData.Keys.Contains(setTypeName))
            {
                IList<SetData> lstData = _dicSetData[setTypeName];
                string setPath;
                if (_docMode == DocMode.RFDE)
                {
                    if (lstData[0].SetName == "Radios")
                    {
                        setPath = ConstructPath(lstData);
                    }
                    else
                    {
                        setPath = "/Configs[0]" + ConstructPath(lstData);
                    }
                }
                else
                {
                    setPath = ConstructPath(lstData);
                }
                return setPath;
            }
            return setTypeName;
        }

        /// <summary>
        /// Fills every placeholder with -1 to reach the set under default records, then returns
        /// that set's default record.
        /// </summary>
        public IRecord GetDefaultRecordOfSet(INode rootNode, string setName)
        {
            string path = GetSetDefaultRecordPath(setName);
            path = path.Replace("[%d]", "[-1]");
            IRecSet recSet = (rootNode as BLNode).GetNode(path) as IRecSet;
            return (recSet as BLRecSet).defRecord;
        }

        /// <summary>
        /// Fills every placeholder with 0, so the set returned is the one reached through the first
        /// record at each level.
        /// </summary>
        public IRecSet GetFirstRecordOfEmSet(INode rootNode, string setName)
        {
            string path = GetSetDefaultRecordPath(setName);
            path = path.Replace("[%d]", "[0]");
            IRecSet recSet = (rootNode as BLNode).GetNode(path) as IRecSet;
            return recSet;
        }

        /// <summary>
        /// Same prefix rules as GetSetPath but built with ConstructDefaultPath; an unrecorded name
        /// is returned unchanged.
        /// </summary>
        public string GetSetDefaultRecordPath(string setTypeName)
        {
            if (_dicSetData.Keys.Contains(setTypeName))
            {
                IList<SetData> lstData = _dicSetData[setTypeName];
                string setPath;
                if (_docMode == DocMode.RFDE)
                {
                    if (lstData[0].SetName == "Radios")
                    {
                        setPath = this.ConstructDefaultPath(lstData);
                    }
                    else
                    {
                        setPath = "/Configs[0]" + ConstructDefaultPath(lstData);
                    }
                }
                else
                {
                    setPath = this.ConstructDefaultPath(lstData);
                }
                return setPath;
            }
            return setTypeName;

        }

        /// <summary>
        /// Builds the path from a reference field's record set to the default-record path of
        /// setName, made relative when it lies under the field's top set; an unrecorded setName is
        /// returned as is.
        /// </summary>
        public string GetReferFieldDefaultReferPath(IRefField refField, string setName)
        {
            if (!IsSetInDocument(setName))
            {
                return setName;
            }
            string topSetName = ((refField as BLRefField).TopRecSet as INode).Name;
            string path = this.GetSetDefaultRecordPath(setName);
            string topSetPath = this.GetSetPath(topSetName);
            string parentRecPath = (((refField as IField).RecSet as BLRecSet).defRecord).FullRelPath;
            // Configs placeholders in the parent path are pinned to 0 to match the /Configs[0]
            // prefix that the set paths carry.
            parentRecPath = parentRecPath.Replace("/Configs[%d]", "/Configs[0]");
            string ret = this.UpdateForRelativeRerferPath(path, topSetPath, parentRecPath, (refField as IField).RecSet.RecSetType);
            // If a placeholder remains and the set before it, resolved from the field, is a
            // single-record non-embedded set, that placeholder becomes [0]; Replace changes every
            // occurrence of that prefix followed by [%d].
            int index = ret.IndexOf("[%d]", StringComparison.Ordinal);
            if (index != -1)
            {
                string path1 = ret.Substring(0, index);
                IRecSet setTemp = (refField as INodePath).GetNode(path1) as IRecSet;
                if (setTemp.MaxNumOriginal == 1 && setTemp.RecSetType != SetType.EMBEDDED)
                {
                    ret = ret.Replace(path1 + "[%d]", path1 + "[0]");
                }
            }
            return ret;
        }

        /// <summary>
        /// Turns an absolute path into one relative to parentSetPath when it contains topSetName;
        /// otherwise the absolute path comes back unchanged. Each [%d] is split into its own
        /// segment so indexes compare like names, and the climb count is the parent's segments past
        /// the common prefix plus one.
        /// </summary>
        private string UpdateForRelativeRerferPath(string referFullPath, string topSetName, string parentSetPath, SetType parentSetType)
        {
            string orgPath = referFullPath;
            string referPath = string.Empty;
            if (referFullPath.Contains(topSetName))
            {
                referFullPath = referFullPath.Replace("[%d]", "/[%d]");
                parentSetPath = parentSetPath.Replace("[%d]", "/[%d]");

                string[] referNames = null, parentNames = null;
                try
                {
                    referNames = referFullPath.Split(new char[] { '/' });
                }
                catch
                {
                    LogManager.GetLogger("Core_Logger").Error(string.Format(CultureInfo.InvariantCulture,"Failed to split {0}", referFullPath));
                    throw;
                }
                try
                {
                    parentNames = parentSetPath.Split(new char[] { '/' });
                }
                catch
                {
                    LogManager.GetLogger("Core_Logger").Error(string.Format(CultureInfo.InvariantCulture,"Failed to split {0}", parentSetPath));
                    throw;
                }
                // Example: /A[%d]/B[%d]/C against /A[%d]/D splits into "", A, [%d], B, [%d], C and
                // "", A, [%d], D; the first three segments match, so index is 3.
                int index = Math.Min(referNames.Length, parentNames.Length);
                for (int i = 0; i < index; i++)
                {
                    if (referNames[i] != parentNames[i])
                    {
                        index = i;
                        break;
                    }
                }
                // With index 3 and four parent segments this adds ../ twice.
                for (int k = index; k < parentNames.Length + 1; k++)
                {
                    referPath = referPath + "../";
                }
                // The example continues with B/[%d]/C, and the Replace below folds it to
                // ../../B[%d]/C.
                for (int j = index; j < referNames.Length; j++)
                {
                    if (j == index)
                    {
                        referPath = referPath + referNames[j];
                    }
                    else
                    {
                        referPath = referPath + "/" + referNames[j];
                    }
                }
                referPath = referPath.Replace("/[%d]", "[%d]");
                return referPath;
            }
            return orgPath;
        }
    }
}
