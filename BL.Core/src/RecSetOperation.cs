/*
 * Builds new records from a set's template record and checks whether records may be added to or
 * deleted from a set. The checks report through MagResult.
 */
namespace BL.Core
{
    using System.Collections.Generic;
    
    using BL.Core.Interface;
    using BL.Utility;

    using Pritatro.Common.CustomException;
    using Pritatro.CommonCPS.Server.EntityModel;

    using BL.Core.Visitors;

    public class RecSetOperation
    {
        /// <summary>
        /// Clones the template, picks the creation relationship from the document's state, clears
        /// string and list values and adds default records to nested sets. The record is not put
        /// into recArray, and Parent and RecNum are not set here.
        /// </summary>
        public BLRecord NewOneDefaultRecordData(BLRecSet recSet)
        {
            BLRecord result = recSet.defRecord.Clone() as BLRecord;
            result.UUID = UuidOP.NewSqeuentialGuid().ToString();
            // Without a document the record is RefSet; unpacking or edit mode gives RecordSet; any
            // other document state gives RefSet.
            if (recSet.Document == null)
            {
                result._createRelationship = CreateRelationship.RefSet;
            }
            else if (recSet.Document.IsUnpacking)
            {
                // 用于标识Node为CloneManager新生成，该状态只用于CloneManager。正常情况下添加的新记录该状态假定为RecordSet,不进行引用表检查。
                // Note:important!!! must before ClearValueOfNewRecord function.
                result._createRelationship = CreateRelationship.RecordSet;
            }
            else if (recSet.Document.IsEditMode)
            {
                result._createRelationship = CreateRelationship.RecordSet;
            }
            else
            {
                // 用户通过插入虚影记录的方式插入记录，Node._createRelationship为RefSet
                result._createRelationship = CreateRelationship.RefSet;
            }
            ClearValueOfNewRecord(result);
            // Each nested set of the new record receives its DefaultNum default records.
            using (Visitor visitor = new InternalSetAddVisitor())
            {
                result.Accept(visitor);
            }
            return result;
        }

        /// <summary>
        /// Touches only direct children: string and list fields get a null InternalValue, other
        /// fields keep the template's value, and nested records are left alone. Each IStrField
        /// child must be a BLStringField and each IListField a BLListField, or the as cast yields
        /// null and the assignment throws.
        /// </summary>
        public static void ClearValueOfNewRecord(BLRecord defRecord)
        {
            // 处理模板记录值
            foreach (var node in defRecord.Children)
            {
                if (node is IField)
                {
                    // 如果添加记录时从模板添加记录，不需要检查必填相关信息，必填会影响记录添加操作，
                    // 所以必须将channelSet的两个字段置为空。
                    if (node is IStrField)
                    {
                        (node as BLStringField).InternalValue = null;
                    }
                    else if (node is IListField)
                    {
                        (node as BLListField).InternalValue = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same clone, UUID and relationship choice as NewOneDefaultRecordData, but the template's
        /// values stay and no nested default records are added.
        /// </summary>
        public BLRecord NewOneDefaultRecordEmptyData(BLRecSet recSet)
        {
            BLRecord result = recSet.defRecord.Clone() as BLRecord;
            result.UUID = UuidOP.NewSqeuentialGuid().ToString();
            if (recSet.Document == null)
            {
                result._createRelationship = CreateRelationship.RefSet;
            }
            else if (recSet.Document.IsUnpacking)
            {
                // 用于标识Node为CloneManager新生成，该状态只用于CloneManager。正常情况下添加的新记录该状态假定为RecordSet,不进行引用表检查。
                // Note:important!!! must before ClearValueOfNewRecord function.
                result._createRelationship = CreateRelationship.RecordSet;
            }
            else if (recSet.Document.IsEditMode)
            {
                result._createRelationship = CreateRelationship.RecordSet;
            }
            else
            {
                // 用户通过插入虚影记录的方式插入记录，Node._createRelationship为RefSet
                result._createRelationship = CreateRelationship.RefSet;
            }
            return result;
        }

        /// <summary>
        /// Test mode lifts both the fixed-type rule and the minimum rule, and recSet.Document must
        /// not be null. For Global and non-shareable Local sets the count left must reach MinNum:
        /// TotalNum 5, deleting 3, MinNum 3 leaves 2 and fails.
        /// </summary>
        internal MagResult CheckIfAllowToDelete(BLRecSet recSet, IRecord[] newRecords)
        {
            MagResult result = new MagResult();
            result.Success = true;
            // 不允许删除内部集合的记录。
            if (recSet.IsPerFixedTypeTable && (!recSet.Document.IsTestMode))
            {
                result.ErrorID = CommonErrorCode.SetCanNotDeleteRecords;
                result.Success = false;
                return result;
            }
            if (recSet.Document.IsTestMode)
            {
                return result;
            }
            // 不允许超出最小记录数
            if (recSet.RecSetType == SetType.Global ||
                (recSet.RecSetType == SetType.Local && !recSet.IsShareableSet))
            {
                if (recSet.TotalNum - newRecords.Length < recSet.MinNum)
                {
                    result.ErrorID = CommonErrorCode.SetRecordsExceedMinNum;
                    result.Success = false;
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Collects every record the ListAllRecordVisitor reaches from record, then gathers each
        /// one's reference fields.
        /// </summary>
        private List<IRefField> DeepListAllReferFieldsInCurrentRecord(BLRecord record)
        {
            List<IRefField> allRefFields = new List<IRefField>();
            List<IRecord> subRecords = new List<IRecord>();
            using (ListAllRecordVisitor visitor = new ListAllRecordVisitor())
            {
                record.Accept(visitor);
                subRecords.AddRange(visitor.AllRecords);
            }
            foreach (BLRecord subRecord in subRecords)
            {
                allRefFields.AddRange(subRecord.ListAllReferFieldsInternal());
            }
            return allRefFields;
        }

        /// <summary>
        /// Fails when the template is missing or has no children. Local sets in a Template-mode
        /// document skip the limit. Otherwise moreNum may equal the threshold but not exceed it:
        /// with a threshold of 4, adding 4 passes and adding 5 fails.
        /// </summary>
        internal MagResult CheckIfAllowToAdd(BLRecSet recSet, int moreNum)
        {
            MagResult result = new MagResult();
            // 引用Set没有定义
            if (recSet.defRecord == null || recSet.defRecord.Children == null || recSet.defRecord.Children.Length == 0)
            {
                result.Success = false;
                result.ErrorID = CommonErrorCode.SetCanNotDeleteRecords;
                return result;
            }

            // 不允许超出最大记录数
            if (recSet.RecSetType == SetType.Local && recSet.Document.DocMode == DocMode.Template)
            {
                return result;
            }
            int newNumThres = recSet.GetNewNumThresOfSet();
            if (moreNum > newNumThres)
            {
                result.Success = false;
                result.ErrorID = CommonErrorCode.ExceedNewRecordThres;
                return result;
            }
            return result;
        }
    }
}
