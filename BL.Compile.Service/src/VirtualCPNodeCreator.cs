/*
 * Adds and removes virtual record sets and fields described by compile metadata, applying each
 * change to a parent record set's structure and its records, and sets default and current field
 * values from strings. Creation checks the parent's definition record first. Repeating it for an
 * existing field is a logged no-op, and for an existing set it returns that set unless the
 * metadata marks it virtual. Removing a name that is not in the structure is only logged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using BL.Compile.Interface;
using BL.Compile.Metadata;
using BL.Constructor.Interface;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Compile.Definitions;

namespace BL.Compile.Service
{
    class VirtualCPNodeCreator
    {
        private const char RefSetNameSplitChar = ';';

        #region Recordset Field

        /// <summary>
        /// Looks the name up among the definition record's children; a child that is not an IRecSet
        /// counts as absent, and a new set is created. An existing set is returned for non-virtual
        /// metadata, while virtual metadata for an existing set throws.
        /// </summary>
        internal static IRecSet CreateSetForDefRecAndRecs(BL.Compile.Metadata.Set set, IRecSet parent)
        {
            IRecSet existSet = ((parent as IRecSetInternal).DefRecord.GetChild(set.Name) as IRecSet);
            if (existSet != null)
            {
                if (set.IsVirtual)
                {
                    throw new Exception("set already exists in parent! " + set.Name);
                }
                else
                {
                    return existSet;
                }
            }

            // The new set is typed Virtual before it is added to the structure and records.
            IRecSet newSet = ElementFactorySingleton.Factory.CreateRecSet(set.Name, 0, 5000);
            newSet.RecSetType = SetType.Virtual;
            parent.AddNodeToStructureAndRecords(newSet);

            Loger.Debug("Add virtual CP Set: " + newSet.FullName);

            return newSet;
        }

        /// <summary>
        /// An existing child of the same name is left as it is, default included. Otherwise the
        /// metadata type picks the factory type name, and any other type throws.
        /// </summary>
        internal static void CreateFieldForDefRecAndRecs(CPField field, IRecSet parent)
        {
            if ((parent as IRecSetInternal).DefRecord.GetChild(field.Name) != null)
            {
                Loger.Debug("virtual cp field " + field.Name + " exist in the document");
                    return;
            }

            string strFieldType = string.Empty;
            if(field.FieldType == VirtualCPFieldType.Bool)
            {
                strFieldType = "BoolField";
            }
            else if (field.FieldType == VirtualCPFieldType.Integer)
            {
                strFieldType = "IntegerField";
            }
            else if (field.FieldType == VirtualCPFieldType.String)
            {
                strFieldType = "StringField";
            }
            else if (field.FieldType == VirtualCPFieldType.Refer)
            {
                strFieldType = "ReferField";
            }
            else
            {
                throw new Exception("invalid field type for virtual cp field: " + field.FieldType);
            }

            IField newField = ElementFactorySingleton.Factory.CreateField(strFieldType, field.Name);
            // 1. set field default
            SetVirtualFieldDefValue(newField, field.DefaultValue);

            // The default is applied before the field is added to the structure and records.
            parent.AddNodeToStructureAndRecords(newField);

            Loger.Debug("Add virtual CP Field: " + newField.FullName);
        }

        /// <summary>
        /// set default value
        /// </summary>
        /// <param name="blF"></param>
        /// <param name="strValue"></param>
        private static void SetVirtualFieldDefValue(IField blF, string strValue)
        {
            // Conversions use the invariant culture. Convert.ToBoolean accepts True or False in
            // any case and gives false for null, the numeric converters give 0 for null, and
            // malformed text throws FormatException. Field kinds with no branch keep their
            // default.
            if (blF is IBoolField)
            {
                bool value = Convert.ToBoolean(strValue, CultureInfo.InvariantCulture);
                (blF as IBoolField).Default = value;
            }
            else if (blF is IIntegerField)
            {
                int nRet = Convert.ToInt32(strValue, CultureInfo.InvariantCulture);
                (blF as IIntegerField).Default = nRet;
            }
            else if (blF is IDecimalField)
            {
                decimal nRet = Convert.ToDecimal(strValue, CultureInfo.InvariantCulture);
                (blF as IDecimalField).Default = nRet;
            }
            else if (blF is IStrField)
            {
                (blF as IStrField).Default = strValue;
            }
        }

        /// <summary>
        /// Uses the same string conversions as for defaults but sets the current value, and adds a
        /// path for reference fields.
        /// </summary>
        internal static void SetVirtualFieldValue(IField blF, string strValue)
        {
            if (blF is IBoolField)
            {
                bool value = Convert.ToBoolean(strValue, CultureInfo.InvariantCulture);
                (blF as IBoolField).SetFieldValue(value);
            }
            else if (blF is IIntegerField)
            {
                int nRet = Convert.ToInt32(strValue, CultureInfo.InvariantCulture);
                (blF as IIntegerField).SetFieldValue(nRet);
            }
            else if (blF is IDecimalField)
            {
                decimal nRet = Convert.ToDecimal(strValue, CultureInfo.InvariantCulture);
                (blF as IDecimalField).SetFieldValue(nRet);
            }
            else if (blF is IStrField)
            {
                (blF as IStrField).SetFieldValue(strValue);
            }
            else if (blF is IRefField)
            {
                IRefField refField = (blF as IRefField);
                // A string found in the prepend key-value list is stored as it is. Any other
                // string is parsed as a zero-based record index into the referenced set, and the
                // value becomes that record's UUID. Example: "2" on a set of three records picks
                // the third; on a set of two it throws out of range. A negative index makes
                // ElementAt throw ArgumentOutOfRangeException.
                if (refField.PrependKeyValueList.FindCPValueByStringValue(strValue) != BLElementsConst.ChoiceNotFound.Value)
                {
                    refField.Value = strValue;
                }                
                else
                {
                    int index = Convert.ToInt32(strValue, CultureInfo.InvariantCulture);
                    IRecSet rs = refField.GetRecSetByAbsOrRelPath(refField.RecSetPath);
                    if (rs != null)
                    {
                        if (rs.Count() > index)
                        {
                            refField.Value = rs.ElementAt(index).UUID;
                        }
                        else
                        {
                            throw new Exception("out of range for refer field: " + refField.FullName);
                        }
                    }
                    else
                    {
                        throw new Exception("invalid recset path: " + refField.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the named node from the record set's structure and records; a name not in the
        /// structure is only logged.
        /// </summary>
        internal static void RemoveSetForDefRecAndRecs(string name, IRecSet recset)
        {
            if (!recset.IsNodeInStructure(name))
            {
                Loger.Debug("try to Remove no-exist virtual CP SET: " + name + " on " + recset.FullName);
                return;
            }

            Loger.Debug("Remove virtual CP SET: " + name + " on " + recset.FullName);
            recset.RemoveNodeFromStructureAndRecords(name);
        }

        /// <summary>
        /// Same check-then-remove as for sets, applied to a field name.
        /// </summary>
        internal static void RemoveFieldForDefRecAndRecs(string name, IRecSet parent)
        {
            if (!parent.IsNodeInStructure(name))
            {
                Loger.Debug("Try to remove non-exist fields: " + name);
                return;
            }

            Loger.Debug("Remove virtual CP Field: " + name + " on " + parent.FullName);
            parent.RemoveNodeFromStructureAndRecords(name);
        }

        /// <summary>
        /// Deletes all records of the child set found from this record by name but keeps the set
        /// itself; an unknown name throws.
        /// </summary>
        internal static void RemoveSetRecords(string name, IRecord rec)
        {
            IRecSet rs = rec.GetRecSetFromSelf(name);
            if (rs != null)
            {
                Loger.Debug("Remove CP SET Records: " + name + " on " + rec.FullName);
                VirtualCPNodeCreator.ClearRecSet(rs);
            }
            else
            {
                throw new Exception("invalid set name: " + name);
            }
        }

        #endregion Recordset Field

        #region internal

        private static void ClearRecSet(IRecSet rs)
        {
            rs.DelAllRecords();
        }

        #endregion internal
    }
}
