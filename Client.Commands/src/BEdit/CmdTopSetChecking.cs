/*
 * Builds a report of constraint methods and split-logic data per top set for the current PAC type
 * and shows it in a result window. DoAction fetches a set-to-path structure, groups each set under
 * the top set named by the first segment of its path, gathers method infos and split-logic entries
 * for each group from the test-operations factory, and counts methods by constraint level through
 * TopSetAnalysis. The working dictionaries are fields cleared at the start of each run, so nothing
 * from an earlier run leaks into a new report.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Client.Controller;
using BL.OperationsForTest;
using BL.Core.Interface;
using System.Globalization;
using Framework.Services.DataAccess;

namespace Client.Commands.BEdit
{
    /// <summary>
    /// Counts and lists the deduplicated constraint methods of one top set by constraint level,
    /// reading the dictionaries passed in without changing them.
    /// </summary>
    class TopSetAnalysis
    {
        IDictionary<string, ConsMethodInfo> _methodDicTopSet;
        /// <summary>
        /// Set name to structure path; DetailOfIntraTopSet prints each dependent set by its path,
        /// so every name in a method's LstDepSets must be a key here or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        IDictionary<string, string> _dicStruct;
        string _topSetName = string.Empty;
        public TopSetAnalysis(string setName, IDictionary<string, ConsMethodInfo> methodDicTopSet, IDictionary<string, string> dicStruct)
        {
            _topSetName = setName;
            _methodDicTopSet = methodDicTopSet;
            _dicStruct = dicStruct;
        }

        public int CountTotalIntraSet
        {
            get
            {
                return CountofContraintLevel(ConstraintLevel.Intra_SET);
            }
        }
        public int CountTotalIntraTopSet
        {
            get
            {
                return CountofContraintLevel(ConstraintLevel.Intra_TopSet);
            }
        }

        public int CountTotalInterTopSet
        {
            get
            {
                return CountofContraintLevel(ConstraintLevel.Inter_TopSet);
            }
        }
        public int CountTotalInterTopSetMVO
        {
            get
            {
                return CountofContraintLevel(ConstraintLevel.Inter_MVO);
            }
        }
        /// <summary>
        /// Yields one line per intra-top-set method, shaped as [topSet][method] followed by the
        /// paths of the sets it depends on, or an empty string when no such method exists.
        /// </summary>
        public string DetailOfIntraTopSet()
        {
            if (CountTotalIntraTopSet == 0)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            foreach (ConsMethodInfo info in _methodDicTopSet.Values)
            {
                if (info.ConstraintLevel == ConstraintLevel.Intra_TopSet)
                {
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "[{0}][{1}]    ::: ", _topSetName, info.MethodName));
                    foreach (string setName in info.LstDepSets)
                    {
                        sb.Append(string.Format(CultureInfo.InvariantCulture, "   {0}  ", _dicStruct[setName]));
                    }
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Linear count of the methods whose level equals definedLevel; an empty dictionary gives
        /// 0.
        /// </summary>
        int CountofContraintLevel(ConstraintLevel definedLevel)
        {
            int count = 0;
            foreach (ConsMethodInfo info in _methodDicTopSet.Values)
            {
                if (info.ConstraintLevel == definedLevel)
                {
                    count++;
                }
            }
            return count;
        }

    }

    public class AbsMethodInfo
    {
    
    }

    public class CmdTopSetChecking : IMenuCommand
    {
        /// <summary>
        /// Top set name to the names of all sets whose path starts with it, filled by
        /// ConstructTopSetDic.
        /// </summary>
        IDictionary<string, System.Collections.Generic.IList<string>> _topSetDic = new Dictionary<string, System.Collections.Generic.IList<string>>();

        /// <summary>
        /// Set name to its structure path as returned by GetSetFulStructure, replaced on each run.
        /// </summary>
        IDictionary<string, string> _structDic;

        /// <summary>
        /// Top set name to its method infos keyed by method name; every top set gets an entry,
        /// possibly an empty one.
        /// </summary>
        IDictionary<string, IDictionary<string, ConsMethodInfo>> _MethodTopSetDic = new Dictionary<string, IDictionary<string, ConsMethodInfo>>();

        /// <summary>
        /// Top set name to the split-logic entries of the top set and all its member sets, in
        /// retrieval order and not deduplicated.
        /// </summary>
        IDictionary<string, List<string>> _splitLogicTopSet = new Dictionary<string, List<string>>();
        #region IMenuCommand Members

        /// <summary>
        /// Enabled whenever a document is loaded; the report itself reads the current PAC type
        /// rather than the document.
        /// </summary>
        public bool CanAction()
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;
            if (doc == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the list on first use, so entries coming from several sets accumulate under one
        /// top set key.
        /// </summary>
        void AddToSplitLogicTopSet(string topSet, IList<string> splitLogicDataItem)
        {
            if (!_splitLogicTopSet.Keys.Contains(topSet))
            {
                _splitLogicTopSet.Add(topSet, new List<string>());
            }
            _splitLogicTopSet[topSet].AddRange(splitLogicDataItem);
        }

        public void DoAction(object arg)
        {
            try
            {
                if (_structDic != null)
                {
                    _structDic.Clear();
                }

                _topSetDic.Clear();
                _MethodTopSetDic.Clear();
                _splitLogicTopSet.Clear();
                _structDic = BLOperationsForTest_Factory.SingleInstance.
                    GetSetFulStructure(PureUIControllerSingleTon.Instance.CurPACType);
                // These three names are added as their own paths, so each becomes a top set whose
                // only member is itself; Add throws ArgumentException if the fetched structure
                // already holds one of them.
                _structDic.Add("VirtualRadioOptions", "VirtualRadioOptions");
                _structDic.Add("VirtualRadioModel", "VirtualRadioModel");
                _structDic.Add("Radios", "Radios");
                ConstructTopSetDic();
                foreach (string topSetName in _topSetDic.Keys)
                {
                    IDictionary<string, ConsMethodInfo> methodDicOfTopSet = new Dictionary<string, ConsMethodInfo>();
                    List<ConsMethodInfo> lstMethodInfo = new List<ConsMethodInfo>();
                    // When the top set name is not among its member sets, the top set itself is
                    // queried first; otherwise it is queried once inside the member loop below.
                    if (!_topSetDic[topSetName].Contains(topSetName))
                    {
                        lstMethodInfo.AddRange(BLOperationsForTest_Factory.SingleInstance.RetrievePerSetDepMethodInfo(PureUIControllerSingleTon.Instance.CurPACType, topSetName));
                        AddToSplitLogicTopSet(topSetName, BLOperationsForTest_Factory.SingleInstance.RetrieveSplitLogicData(PureUIControllerSingleTon.Instance.CurPACType, topSetName));
                    }
                    foreach (string setName in _topSetDic[topSetName])
                    {
                        lstMethodInfo.AddRange(BLOperationsForTest_Factory.SingleInstance.RetrievePerSetDepMethodInfo(PureUIControllerSingleTon.Instance.CurPACType, setName));
                        AddToSplitLogicTopSet(topSetName, BLOperationsForTest_Factory.SingleInstance.RetrieveSplitLogicData(PureUIControllerSingleTon.Instance.CurPACType, setName));
                    }
                    if (lstMethodInfo.Count == 0)
                    {
                        _MethodTopSetDic.Add(topSetName, methodDicOfTopSet);
                    }
                    else
                    {
                        // Find repeat entries of same method in different layer and keep only the first one.
                        foreach (ConsMethodInfo methodInfo in lstMethodInfo)
                        {
                            // Only the first info per method name is kept, so a method returned
                            // for two sets in one group is counted once, at the level given by
                            // whichever set was queried first.
                            if (!methodDicOfTopSet.Keys.Contains(methodInfo.MethodName))
                            {
                                methodDicOfTopSet.Add(methodInfo.MethodName, methodInfo);
                            }
                        }
                        _MethodTopSetDic.Add(topSetName, methodDicOfTopSet);
                    }
                }
                int totalIntraSet = 0;
                int totalIntraTopSet = 0;
                int totalInterTopSet = 0;
                int totalInterTopSetMVO = 0;
                int totalSplit = 0;
                StringBuilder sbResult = new StringBuilder();

                StringBuilder sbResult_detail = new StringBuilder();
                StringBuilder sbResult_splitLogic = new StringBuilder();
                // Indexing _splitLogicTopSet is safe here because each top set has at least one
                // member, so the member loop above called AddToSplitLogicTopSet for it.
                foreach (string topSetName in _MethodTopSetDic.Keys)
                {
                    IDictionary<string, ConsMethodInfo> methodDic = _MethodTopSetDic[topSetName];
                    TopSetAnalysis analysis = new TopSetAnalysis(topSetName, methodDic, _structDic);
                    // Each row holds the top set name left-aligned in 60 characters, then five
                    // counts right-aligned in 30, in the column order of the header inserted
                    // later.
                    sbResult.AppendLine(
                        string.Format(CultureInfo.InvariantCulture, " {0, -60}  {1, 30} {2, 30} {3, 30} {4, 30} {5, 30}",
                        topSetName,
                        analysis.CountTotalIntraSet, analysis.CountTotalIntraTopSet,
                        analysis.CountTotalInterTopSet, analysis.CountTotalInterTopSetMVO,
                        _splitLogicTopSet[topSetName].Count
                        ));
                    totalIntraSet = totalIntraSet + analysis.CountTotalIntraSet;
                    totalIntraTopSet = totalIntraTopSet + analysis.CountTotalIntraTopSet;
                    totalInterTopSet = totalInterTopSet + analysis.CountTotalInterTopSet;
                    totalInterTopSetMVO = totalInterTopSetMVO + analysis.CountTotalInterTopSetMVO;
                    totalSplit = totalSplit + _splitLogicTopSet[topSetName].Count;

                    if (analysis.CountTotalIntraTopSet > 0)
                    {
                        sbResult_detail.AppendLine(analysis.DetailOfIntraTopSet());
                    }
                }

                foreach (string topSetName in _splitLogicTopSet.Keys)
                {
                    foreach (string splitLogicName in _splitLogicTopSet[topSetName])
                    {
                        sbResult_splitLogic.AppendLine(splitLogicName);
                    }
                }

                // Inserting at index 0 puts the totals row first and then the header above it,
                // giving the order header, totals, per-top-set rows; both lines end in an explicit
                // CR LF.
                sbResult.Insert(0, string.Format(CultureInfo.InvariantCulture, " {0, -60}  {1, 30} {2, 30} {3, 30}  {4,30} {5,30} \r\n",
                    "All Top Sets", totalIntraSet, totalIntraTopSet, totalInterTopSet, totalInterTopSetMVO, totalSplit));

                sbResult.Insert(0, string.Format(CultureInfo.InvariantCulture, " {0, -60}  {1, 30} {2, 30} {3, 30} {4 ,30} {5,30} \r\n",
                    "Top Set Name", "Count of Intra-Set", "Count of Intra-TopSet", "Count of Inter-TopSet", "Count of Inter MVO Set", "Count of Split"));

                // Split-logic names follow the table and intra-top-set details come last; the
                // window is owned by the main window and opened with Show.
                ResultWindow win = new ResultWindow(sbResult.ToString() + sbResult_splitLogic.ToString() + sbResult_detail.ToString());
                win.Owner = PureUIControllerSingleTon.Instance.MainWindow;
                win.Show();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A set's top set is the part of its path before the first '/', e.g. A/B/C gives A, and a
        /// path with no '/' yields the whole path; an unknown set name throws from the indexer.
        /// </summary>
        string RetrieveTopSetName(string setName)
        {
            try
            {
                return _structDic[setName].Split('/')[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Groups every set under its top set, adding each set name once; a top set whose own name
        /// appears in the structure ends up listed as its own member.
        /// </summary>
        void ConstructTopSetDic()
        {
            //the TY-CT map is topset:
            //key is topset name. 
            //value is the TY of this topset.
            foreach (string setName in _structDic.Keys)
            {
                string topSetName = RetrieveTopSetName(setName);
                if (!_topSetDic.Keys.Contains(topSetName))
                {
                    IList<string> tyList = new List<string>();
                    _topSetDic.Add(topSetName, tyList);
                }
                IList<string> lstSubTypeOfThisTopSet = _topSetDic[topSetName];
                if (!lstSubTypeOfThisTopSet.Contains(setName))
                {
                    lstSubTypeOfThisTopSet.Add(setName);
                }
            }
        }

        /// <summary>
        /// Maps a list of set names to the distinct top sets they belong to, in first-seen order.
        /// </summary>
        IList<string> DependsOnTopSets(IList<string> setList)
        {
            IList<string> topSetList = new List<string>();
            foreach (string setName in setList)
            {
                string topSetName = RetrieveTopSetName(setName);
                if (!topSetList.Contains(topSetName))
                {
                    topSetList.Add(topSetName);
                }
            }
            return topSetList;
        }
    }
    #endregion

}
