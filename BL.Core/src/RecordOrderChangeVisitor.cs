/*
 * Visitor that finds records whose position differs from the RecNum saved in _LoadRecNum and
 * stores them by UUID in OrderChangedRecords.
 */
using BL.Core.Interface;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core
{
    class RecordOrderChangeVisitor : Visitor
    {
       private Dictionary<string, IRecord> _orderChangedRecords = new Dictionary<string, IRecord>();
       public Dictionary<string,IRecord> OrderChangedRecords
       {
           get
           {
               return _orderChangedRecords;
           }
           set
           {
               _orderChangedRecords = value;
           }
       }
        public override void VisitRecord(IRecord set)
        {
            var recordImpl = set as BLRecord;         
            // In read-only documents only base-set records are considered.
            if ((recordImpl.Document.DocMode == BL.Core.Interface.DocMode.DOCUMENT_READONLY)
                &&(recordImpl.RecSet.RecSetType!=BL.Core.Interface.SetType.BaseSet))
            {
                return;
            }
            // Only loaded or extended records count, and inner-load or inner-seed sets are
            // ignored. For example, _LoadRecNum 3 with RecNum 5 is collected, while 3 with 3 is
            // not.
            if ((recordImpl.CreateRel == CreateRelationship.Loading) ||
            (recordImpl.CreateRel == CreateRelationship.Extend))
            {
                
                if ((recordImpl.RecSet.RecSetNatureType != NatureType.NATURE_TYPE_INNERLOAD) &&
                   (recordImpl.RecSet.RecSetNatureType != NatureType.NATURE_TYPE_INNERSEED)
                    &&(recordImpl._LoadRecNum != recordImpl.RecNum))
                {
                    // Dictionary.Add throws on a repeated UUID, so one dictionary cannot receive
                    // the same record twice.
                    _orderChangedRecords.Add(recordImpl.UUID, recordImpl);
                }
                
            }
        }
        
    }
}
