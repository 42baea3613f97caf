/*
 * Describes how upgrade code reads and edits one stored record: read-only identity, typed field
 * reads, typed field writes, reference navigation, and child records kept in named sets.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;

namespace BL.DBUpgrade
{
    public interface IRecordAccessor
    {
        #region 只允许读取的属性
        string UUID { get; }
        int Index { get; }
        string Name { get; }
        #endregion

        #region 查询方法
        List<string> GetFieldNamesList();
        List<string> GetRefSetsList();

        bool IsFieldExist(string fieldId);
        bool IsRecSetExist(string setName);

        Type GetNodeType(string fieldId);
        string GetFieldValue(string fieldId);
        bool GetFieldUseMvoDefault(string fieldId);
        int GetFieldIntValue(string fieldId);
        bool GetFieldBoolValue(string fieldId);
        /// <summary>
        /// Reports through its return value whether a bool was obtained, and delivers the bool in
        /// result.
        /// </summary>
        bool TryGetFieldBoolValue(string fieldId, out bool result);
        Decimal GetFieldDecimalValue(string fieldId);
        ReferRecordInfo GetFieldReferValue(string field);
        #endregion

        #region 更新字段的值
        void UpdateFieldValue(string fieldId, bool value);
        void UpdateFieldValue(string fieldId, int value);
        void UpdateFieldValue(string fieldId, decimal value);
        void UpdateFieldValue(string fieldId, string value);
        /// <summary>
        /// Unlike the UpdateFieldValue overloads, this also sets the useMvoDefault flag that
        /// GetFieldUseMvoDefault queries.
        /// </summary>
        void UpdateField(string fieldId, string value, bool useMvoDefault);
        void UpdateFieldValue(string fieldId, ReferRecordInfo value);
        #endregion

        #region 查询和更新子列表记录
        /// <summary>
        /// Follows a reference field to the record it points at, whereas GetFieldReferValue returns
        /// only the reference info.
        /// </summary>
        IRecordAccessor GetFieldReferRecord(string fieldId);
        List<IRecordAccessor> GetEmbeddedSets(string setName);

        IRecordAccessor CreateNewChildRecord(string setName);
        /// <summary>
        /// 添加子记录，该子记录只有在其父记录在添加到顶层权限的情况，才会被添加到数据库中
        /// </summary>
        void AddChildRecord(IRecordAccessor childRecord);
        /// <summary>
        /// Takes an explicit position in the child list, which AddChildRecord does not.
        /// </summary>
        void InsertChildRecord(IRecordAccessor childRecord, int index);
        void RemoveChildRecord(IRecordAccessor childRecord);
        void RemoveTopFromConfig();
        void AddTopInConfig();

        void Delete();

        /// <summary>
        /// The Comparison returns negative, zero or positive to order two records of the set named
        /// setName.
        /// </summary>
        void SortChildRecords(string setName, Comparison<IRecordAccessor> comparison);
        #endregion
    }
}
