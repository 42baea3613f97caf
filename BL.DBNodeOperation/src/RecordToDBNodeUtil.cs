/*
 * Converts an in-memory IRecord into a DBNode tree. Convert wraps the record in a top DBNode named
 * after the set and fills a Record with the common property values, the timestamp, index, UUID and
 * set flags. It then adds one child node for each stored field and each nested record set. Common
 * property values are read from fields as invariant-culture strings and set by reflection, with
 * "DateTime" entries parsed first. The work runs under InvariantCulture, and the thread's earlier
 * culture is restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.DBNodeOperation
{
    public class RecordToDBNodeUtil
    {
        /// <summary>
        ///     Get the string field vlaue in invariant culture, rather than current culture.
        /// </summary>
        private static string GetFieldValue(IRecord record, string FieldName)
        {
            string value = String.Empty;

            IField dlField = record.GetField(FieldName);
            if (dlField == null)
            {
                // A missing field gives an empty string, which for a DateTime property becomes the
                // current UTC time further on.
                return value;
            }

            return dlField.GetFieldValueInvariantCulture();
            
        }

        /// <summary>
        /// Both empty text and text that cannot be parsed turn into the current UTC time, so a bad
        /// or absent date becomes the moment of conversion rather than an error.
        /// </summary>
        private static DateTime ConvertStr2DateTime(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return DateTime.UtcNow;
            }

            try
            {
                return DateTime.Parse(str, CultureInfo.InvariantCulture);
            }
            catch
            {
                return DateTime.UtcNow;
            }
        }

        public DBNode Convert(string setName, IRecord dlRecord)
        {
            CultureInfo culturebackup = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                var topNode = new DBNode(setName);
                var record = new Record();

                // Fills the Record's common properties before the other assignments below.
                HandleCommonPropertyValue(dlRecord, record);

                record.Timestamp = dlRecord.Timestamp;

                // ProductFamily is set only when the record's set hangs directly under the root
                // node; deeper records keep the property's default.
                if (dlRecord.Parent.Parent.IsTheRootNode())
                {
                    record.ProductFamily = (int)dlRecord.Document.ProductLine;
                }
                record.ChildNodesList = new List<DBNode>();
                record.Index = dlRecord.RecNum;
                record.UUID = dlRecord.UUID;
                // IsTopSet is true only when the owning set's type is CONSTANT.
                record.IsTopSet = (((INode)dlRecord).Parent as IRecSet).RecSetType == SetType.CONSTANT;
                topNode.ChildNodesList.Add(record);

                foreach (var node in dlRecord.Children)
                {
                    // Common properties are skipped here because they are already stored as Record
                    // properties; virtual and radio-specific fields are not stored at all.
                    if (node is IField &&
                        !((node as IField).IsVirtual) &&
                        !((node as IField).IsRadioSpecific) &&
                        !CommonProperty.SetCommonProperty.ContainsKey(node.Name))
                    {
                        record.ChildNodesList.Add(CreateField(node as IField));
                    }
                    else if (node is IRecSet)
                    {
                        record.ChildNodesList.Add(CreateRecSet(node as IRecSet));
                    }
                }

                return topNode;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culturebackup;
            }
        }

        /// <summary>
        /// The properties are looked up on the runtime type of record, so every name in
        /// CommonProperty.SetCommonProperty must be a public instance property of that type.
        /// </summary>
        public static void HandleCommonPropertyValue(IRecord dlRecord, IRecordSummary record)
        {
            //For DOS Client, use InvariantCulture CultureInfo, to localize language.
            CultureInfo culturebackup = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                BindingFlags recordBindingFlags = BindingFlags.Instance | BindingFlags.Public;

                foreach (KeyValuePair<string, string> pair in CommonProperty.SetCommonProperty)
                {
                    string valueStr = GetFieldValue(dlRecord, pair.Key);

                    PropertyInfo field = record.GetType().GetProperty(pair.Key, recordBindingFlags);

                    // This literal has to match CommonProperty.DateType_DateTime; every other tag
                    // stores the raw string.
                    if (pair.Value == "DateTime")
                    {
                        field.SetValue(record, ConvertStr2DateTime(valueStr), null);
                    }
                    else
                    {
                        field.SetValue(record, valueStr, null);
                    }
                }

                return;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culturebackup;
            }
        }

        /// <summary>
        /// Reference fields become DBRefField and also carry the referred set type and the
        /// global-reference flag; all other fields become DBField.
        /// </summary>
        public static Field CreateField(IField field)
        {
            Field dbField = null;
            if (field is IRefField)
            {
                dbField = new DBRefField();
                (dbField as DBRefField).ReferSetName = (field as IRefField).CurReferSetType;
                (dbField as DBRefField).IsGlobalRefer = (field as IRefField).GlobalRefer;
            }
            else
            {
                dbField = new DBField();
            }

            dbField.Name = field.Name;
            //Avoid to save DBField.Value if use MVO Default value, to save SQLite file's size.
            if (!(field.UseMVODefault))
            {
                dbField.Value = field.GetFieldValueInvariantCulture();
            }
            // UseMVODefault is stored in both cases, which marks an empty Value as the default
            // one.
            dbField.UseMVODefault = field.UseMVODefault;

            return dbField;
        }

        /// <summary>
        /// Only the set's name is copied; the set's own records are not converted here.
        /// </summary>
        private DBNode CreateRecSet(IRecSet set)
        {
            DBNode recSet = null;
            // A set owned by a record becomes a RefSet; any other set becomes a plain DBNode.
            if (set.Parent is IRecord)
            {
                recSet = new RefSet();
                (recSet as RefSet).Name = set.Name;
            }
            else
            {
                recSet = new DBNode();
                recSet.Name = set.Name;
            }

            return recSet;
        }
    }
}
