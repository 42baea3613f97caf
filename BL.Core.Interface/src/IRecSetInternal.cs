using System.Collections.Generic;
using System.Collections;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Utility;
using Pritatro.Common.CustomException;

namespace BL.Core.Interface
{
    public interface IRecSetInternal : IRecSet, IRecSetOperation
    {
        IRecord DefRecord { get; }

        //not database operation, pure memory operation
        IList<IField> this[string subPath] { get; }

        bool IsSharedMaxTopSet { get; }

        IRecord InsertRecordWiChildSet(int before);

        int GetTotalNumOfEmWeakTypeSetOfOneRecord();



        //Dependencies and Registration
        /// <summary>
        /// the Key is the record the IField(refer), whose value will be reset
        /// and the element is the record whose deletion result in the reset of IField
        /// </summary>
        IDictionary<IRecord, HashSet<INode>> LatRecordByOrderDic { get; }
        IDictionary<INode, object> LatNodeDic { get; }

        IRecord GetNoParentTopRecordForOperation(bool bNew);

        void AppendTopRecordsForOperation(IList<IRecord> topRecord);

        IRecord AppendEmRecordForOperation(bool bNew);


        /*Extension for DocSetFixup when start to check/modify one set*/

        bool SetNewTopRecordDataExtension(IRecord record);

        bool SetNewFixup_TopRecordExtension(IRecord record);

        bool SetNewFixup_TopSetExtension();
        
        bool IsContainsRecset(string recsetName);

         int PossbileMaxPoolNum { get; }

         IRecord FirstRecordInternal
         {
             get;
         }
    }
}
