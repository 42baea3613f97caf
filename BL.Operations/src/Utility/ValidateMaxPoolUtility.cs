/*
 * Checks whether adding or copying records would push record sets past their maximum pool number,
 * and computes how many more could be added. Each public method builds a per-set weighting
 * function and hands it to one of two visitors. ValidateMaxPoolVisitor records an error for each
 * over-limit repeated or force-load set. GetThresholdNumBasedOnMaxPoolNumberVisitor tracks the
 * smallest number of further copies that every visited set can still hold. For copies, force-load
 * records reached through reference fields are checked with the same function as the target.
 */
using BL.Core.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Globalization;

namespace BL.Operations.Utility
{
    /// <summary>
    /// Validate if maxpool number is out of range
    /// </summary>
    public class ValidateMaxPoolUtility
    {
        /// <summary>
        /// Find refer field based on current record.
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public static List<IRefField> ListAllReferField(IRecord record)
        {
            List<IRefField> referFields = new List<IRefField>();
            using (FindBLReferField visitor = new FindBLReferField())
            {
                record.Accept(visitor);
                referFields = visitor.ReferFields;
            }
            return referFields;
        }
        /// <summary>
        /// Check whether can Add/Enhance
        /// </summary>
        /// <param name="recset"></param>
        /// <param name="duplicatedCount"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool CanAddEnhance(IRecSet recset, int duplicatedCount, out List<CPSMessage> error)
        {
            // The set being added to counts one per duplicate, and any other visited set counts
            // its DefaultNum per duplicate; for example, adding 3 where a child set has DefaultNum
            // 2 weighs 3 for the set and 6 for the child. Sets are matched by Name, so any set
            // sharing that name is weighted as the target.
            Func<IRecSet, int> poolCountPerSet = (set) => { return recset.Name == set.Name ? duplicatedCount : set.DefaultNum * duplicatedCount; };
            using (ValidateMaxPoolVisitor maxPoolVisitor = new ValidateMaxPoolVisitor(duplicatedCount, poolCountPerSet))
            {
                recset.Accept(maxPoolVisitor);
                if (maxPoolVisitor.ErrorMsg.Count > 0)
                {
                    error = maxPoolVisitor.ErrorMsg;
                    return false;
                }
            }
            
            // On success, error is an empty list rather than null, so callers can read Count
            // directly.
            error = new List<CPSMessage>();
            
            return true;
        }

        /// <summary>
        /// Local and Copy call me to check point record and force load set(only for copy)
        /// </summary>
        /// <param name="targetRecord"></param>
        /// <param name="duplicatedCount"></param>
        /// <param name="isNeedCopyForceLoadSet"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool CanLocalCopyEnhance(IRecord targetRecord,
            int duplicatedCount, bool isNeedCopyForceLoadSet,
            out List<CPSMessage> error)
        {
            // Assumes each visited set's grandparent node is a record set. Trace: grandparent
            // Repeated with TotalNum 4, set TotalNum 2, duplicatedCount 3 gives 2*3=6 if the
            // target's own set is Repeated, else 2*4*3=24. Without a repeated grandparent, a
            // Repeated set gives TotalNum*3 and any other set gives 3.
            Func<IRecSet, int> poolCountPerSet = (set) => {
                int ri = 1;
                if ((set.Parent.Parent as IRecSet).RecSetType == SetType.Repeated)
                {
                    ri = (set.Parent.Parent as IRecSet).TotalNum;
                    if (targetRecord.RecSet.RecSetType == SetType.Repeated)
                    {
                        return set.TotalNum * duplicatedCount;
                    }
                    else
                    {
                        return set.TotalNum * ri * duplicatedCount;
                    }
                }
                else if (set.RecSetType == SetType.Repeated)
                {
                    return set.TotalNum * duplicatedCount;
                }
                else
                {
                    return duplicatedCount;
                }
            };
            using (ValidateMaxPoolVisitor maxPoolVisitor = new ValidateMaxPoolVisitor(duplicatedCount, poolCountPerSet))
            {
                targetRecord.Accept(maxPoolVisitor);
                if (maxPoolVisitor.ErrorMsg.Count > 0)
                {
                    error = maxPoolVisitor.ErrorMsg;
                    return false;
                }
            }
            //For copy scenario if there is force load set, need to add model return list of force loads.
            if (isNeedCopyForceLoadSet)
            {
                List<IRecord> forceLoadSets = FindForceLoadSets(targetRecord);
                foreach (var item in forceLoadSets)
                {
                    using (ValidateMaxPoolVisitor maxPoolVisitor = new ValidateMaxPoolVisitor(duplicatedCount, poolCountPerSet))
                    {
                        item.Accept(maxPoolVisitor);
                        if (maxPoolVisitor.ErrorMsg.Count > 0)
                        {
                            error = maxPoolVisitor.ErrorMsg;
                            return false;
                        }
                    }
                }
            }

            error = new List<CPSMessage>();

            return true;
        }

        /// <summary>
        /// Find the force load set
        /// </summary>
        /// <param name="targetRecord"></param>
        /// <returns></returns>
        private static List<IRecord> FindForceLoadSets(IRecord targetRecord)
        {
            List<IRefField> refFields = ListAllReferField(targetRecord);
            List<IRecord> forceLoadSets = new List<IRecord>();
            foreach (var item in refFields)
            {
                // Only references with a selected record in a ForceLoad-nature set are kept; a
                // record selected by several fields is added once per field.
                if (item.SelRecord != null && item.SelRecord.RecSet.RecSetNatureType == NatureType.ForceLoad)
                {
                    forceLoadSets.Add(item.SelRecord);
                }
            }
            return forceLoadSets;
        }
        /// <summary>
        /// Call this method to get the max num for add
        /// </summary>
        /// <param name="recset"></param>
        /// <returns></returns>
        public static int GetThresholdNumForAdd(IRecSet recset)
        {
            // The target set weighs 1 per copy and other sets weigh DefaultNum. Example: the
            // target with MaxPoolNum 10 and 4 in use allows 6; a child with DefaultNum 2,
            // MaxPoolNum 10 and 6 in use allows 2; the threshold is 2.
            Func<IRecSet, int> poolCountPerSet = (set) => { return recset.Name == set.Name ? 1 : set.DefaultNum; };
            using (GetThresholdNumBasedOnMaxPoolNumberVisitor visitor = new GetThresholdNumBasedOnMaxPoolNumberVisitor(poolCountPerSet))
            {
                recset.Accept(visitor);
                // If no set imposed a limit, ThresNum is still int.MaxValue and is returned as is;
                // negative results from over-full sets become 0.
                if (visitor.ThresNum >= 0)
                {
                    return visitor.ThresNum;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Call this method to get the max num for local copy
        /// </summary>
        /// <param name="targetRecord"></param>
        /// <param name="isNeedCopyForceLoadSet"></param>
        /// <returns></returns>
        public static int GetThresholdNumForLocalCopy(IRecord targetRecord, bool isNeedCopyForceLoadSet)
        {
            // This is the same weighting as CanLocalCopyEnhance for a single copy, so dividing
            // free pool space by it gives how many copies fit.
            Func<IRecSet, int> poolCountPerSet = (set) => {
                int ri = 1;
                if ((set.Parent.Parent as IRecSet).RecSetType == SetType.Repeated)
                {
                    ri = (set.Parent.Parent as IRecSet).TotalNum;
                    if (targetRecord.RecSet.RecSetType == SetType.Repeated)
                    {
                        return set.TotalNum;
                    }
                    else
                    {
                        return set.TotalNum * ri;
                    }
                }
                else if (set.RecSetType == SetType.Repeated)
                {
                    return set.TotalNum;
                }
                else
                {
                    return 1;
                }
            };
            int maxEnhanceForTargetRecord = 0;
            using (GetThresholdNumBasedOnMaxPoolNumberVisitor visitor = new GetThresholdNumBasedOnMaxPoolNumberVisitor(poolCountPerSet))
            {
                targetRecord.Accept(visitor);
                maxEnhanceForTargetRecord = visitor.ThresNum;
            }
            // A non-positive limit from the target's own tree returns 0 at once, without looking
            // at force-load records.
            if (maxEnhanceForTargetRecord <= 0)
            {
                return 0;
            }
            //For copy scenario if there is force load set, need to add model return list of force loads.
            //which have been considered
            if (isNeedCopyForceLoadSet)
            {
                List<IRecord> forceLoadSets = FindForceLoadSets(targetRecord);
                foreach (var item in forceLoadSets)
                {
                    using (GetThresholdNumBasedOnMaxPoolNumberVisitor visitor = new GetThresholdNumBasedOnMaxPoolNumberVisitor(poolCountPerSet))
                    {
                        item.Accept(visitor);
                        // Each force-load record can only lower the limit, so the result is the
                        // minimum over the target and all of its force-load records.
                        maxEnhanceForTargetRecord = Math.Min(maxEnhanceForTargetRecord, visitor.ThresNum);
                    }
                }
            }
            if (maxEnhanceForTargetRecord <= 0)
            {
                return 0;
            }
            return maxEnhanceForTargetRecord;
        }
    }
    /// <summary>
    /// Find the num validate the rule (currentnum +  addnum) <= maxpoolnum
    /// </summary>
    public class GetThresholdNumBasedOnMaxPoolNumberVisitor : Visitor
    {
        public int ThresNum
        {
            get { return this.thresNum; }
        }
        /// <summary>
        /// Starts at int.MaxValue, so the first counted set sets the limit; the value stays there
        /// if no set is counted.
        /// </summary>
        private int thresNum = int.MaxValue;

        private Func<IRecSet, int> _algorithm = null;
        public GetThresholdNumBasedOnMaxPoolNumberVisitor(Func<IRecSet, int> algorithm)
        {
            _algorithm = algorithm;
        }

        /// <summary>
        /// Unlike ValidateMaxPoolVisitor, every set in use by the current document is counted here,
        /// not only repeated or force-load sets.
        /// </summary>
        public override void VisitRecSet(IRecSet set)
        {
            if(!(set as INodeInternal).IsCurDocumentUsed)
            { return; }
            int topRecordThres = -1;
            int currentNum = ((INode)set).DocumentInternal.GetCurrentEmSetPoolNumber(set, out topRecordThres);
            // A zero weight would divide by zero, so such sets are skipped and do not limit the
            // result.
            if(this._algorithm(set) == 0)
            { return; }
            // Integer division truncates: MaxPoolNum 10, 3 in use, weight 2 gives 7/2 = 3 copies;
            // an over-full pool gives a negative value, such as max 5, 7 in use, weight 1 giving
            // -2.
            int needAdd = (set.MaxPoolNum - currentNum) / this._algorithm(set);
            
            thresNum = Math.Min(thresNum, needAdd);
            
        }
    }
    /// <summary>
    /// This visitor is going to check validation for max pool num for repeated/force load record sets
    /// </summary>
    public class ValidateMaxPoolVisitor : Visitor
    {
        /// <summary>
        /// Holds the names of sets already reported, so a set name reached more than once in a walk
        /// yields only one error.
        /// </summary>
        private HashSet<string> errorRecsetName = new HashSet<string>();
        private List<CPSMessage> errorMsg = new List<CPSMessage>();
        private int dupCount;
        private Func<IRecSet, int> _algorithm = null;
        public List<CPSMessage> ErrorMsg
        {
            get { return this.errorMsg; }
        }
        
        
        public ValidateMaxPoolVisitor(int duplicateCount, Func<IRecSet, int> algorithm)
        {
            dupCount = duplicateCount;
            this._algorithm = algorithm;
        }
        public override void VisitRecSet(IRecSet set)
        {
            if (!(set as INodeInternal).IsCurDocumentUsed)
            { return; }
            //Only for repeated/force load record sets validate max pool.
            if (set.RecSetType == SetType.Repeated || set.RecSetNatureType == NatureType.ForceLoad)
            {
                int topRecordThres = -1;
                int currentNum = ((INode)set).DocumentInternal.GetCurrentEmSetPoolNumber(set, out topRecordThres);
                // The projected total is the weighted addition plus the current pool number. For
                // example, 8 in use plus weight 3 is 11, which exceeds MaxPoolNum 10 and is
                // reported, while a total equal to the maximum passes.
                int totalNum = this._algorithm(set) + currentNum;
                if (totalNum > set.MaxPoolNum && !errorRecsetName.Contains(set.Name))
                {
                    string[] errorMsg = { totalNum.ToString(CultureInfo.InvariantCulture), set.MaxPoolNum.ToString(CultureInfo.InvariantCulture) };
                    CPSMessage error = new CPSMessage(set, MessageLevel.Error, Pritatro.Common.CustomException.CPSErrorCodes.ERR700100103, errorMsg);
                    this.errorMsg.Add(error);
                    this.errorRecsetName.Add(set.Name);
                }
            }
        }
    }
}
