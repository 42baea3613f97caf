using System.Collections.Generic;
using System.Collections;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;

namespace BL.Core.Interface
{
    [ServiceContract]
    public interface IRecSet : ISet, IRecSetOperation, IEnumerable<IRecord>
    {
        /// <summary>
        /// if m_recordCollection is not empty, then return number of m_recordCollection
        /// if m_recordCollection is empty, constraint engine will create one record based upon the default record definition, and then return 1 
        /// </summary>
        int UITotalNum { get; }

        int MaxNum { get; set; }

        List<string> ShareRecNumSetLst { get; set; }

        int MaxNumOriginal { get;  }
        //for OEM Area
        int MaxPoolNum { get; set; }
        int MinNum { get; set; }
        int DefaultNum { get; set; }
        bool AlwaysInVisible { get; set; }
        int MinNumOriginal { get; }
        //the total num of records in this set
        int TotalNum { get; }
        string WeakTypeFieldName { get; set; }
        bool IsPerFixedTypeTable { get; }
        bool IsWeakTypeTable { get; }
        string FixedTypeTableFieldName { get; set; }
        SetType RecSetType { get; set; }

        NatureType RecSetNatureType { get; set; }
        
        //set is always visible, but may not be mandatory, can also has 0 record
        bool IsMandatory { get; set; }

        bool IsShareableSet { get; set; }

        int CurrentPoolNum { get; }

        bool IgnoreMinNumValidation { get; set; }

        IRecord this[int num] { get; }
        bool IsWeakTypePool { get; set; }
        bool IsEmbeddedWeakTypePool { get; set; }

        IList<string> GetConstAvaiRefSetTypeLstOfRefField(string fieldName);
        IRecord GetRecord(string uuid);

        KeyValuePair<string, IList<string>> GetAvailableWeakTypes(bool bNeedPrecheck);

        bool CanAppendRecordWithInput(KeyValuePair<string, object> typeFieldValue);

        /// <summary>
        /// move the record start in index, to the index-offset. (0=<index<num, abs(offset)<num)
        /// </summary>
        void MoveRecord(int index, int offset);

        void MoveRecord(int index, int count, int offset);

        ConsMethodInfo ConMinNumConstraint { get;}

        ConsMethodInfo ConMaxNumConstraint { get; }

        IList<ConsMethodInfo> ConMoveUpConstraint { get; }
        IList<ConsMethodInfo> ConMoveDownConstraint { get; }



        //used in cisco package, only called inside set recordsregion
        bool RemoveNodeFromStructureAndRecords(string nodeName);

        bool AddNodeToStructureAndRecords(INode node);

        bool IsNodeInStructure(string nodeName);

        IRecord AppendRecordWiChildSetAndInputData(IList<KeyValuePair<string, object>> inputData);
        IRecord AppendRecordWoChildSetAndInputData(IList<KeyValuePair<string, object>> inputData);

        bool NeedSort(IComparer<IRecord> comparer);

        void Sort(IComparer<IRecord> comparer);
    }
}
