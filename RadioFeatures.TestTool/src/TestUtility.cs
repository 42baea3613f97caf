using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using BL.Core.Interface;

namespace RadioFeatures.TestTool
{
    /// <summary>
    /// The steps of a test case, on one document (TestingDocument): find record sets and fields by path, add
    /// records, set field properties and check them. A failed check throws.
    /// </summary>
    public static class TestUtility
    {
        #region public member
        public static IBLDocument TestingDocument { get; private set; }
        #endregion

        #region public method
        /// <summary>
        /// The document that the next steps work on; disposeOld disposes the one before.
        /// </summary>
        public static void ReplaceTestingDocument(IBLDocument doc, bool disposeOld)
        {
            if (disposeOld && TestingDocument != null && TestingDocument != doc)
                TestingDocument.Dispose();
            TestingDocument = doc;
        }

        /// <summary>
        /// The record set at the path, from the root or (as the recording writes a record set's relative path) from
        /// the configuration record.
        /// </summary>
        public static IRecSet GetRecSetByPath(string path)
        {
            return NodeAt(path) as IRecSet;
        }

        /// <summary>
        /// Appends one record with its child sets and default values to the record set at path.
        /// </summary>
        public static IRecord AppendOneDefaultRecord(string path)
        {
            IRecSet recSet = GetRecSetByPath(path);
            if (recSet == null)
                throw new ArgumentException("No record set at " + path, "path");
            return recSet.AppendRecordWiChildSet();
        }

        /// <summary>
        /// The first record of the record set at path whose field fieldName has the property ("StrValue": its value as
        /// invariant text) of that value; null when none has.
        /// </summary>
        public static IRecord FindRecordWithSpecificFieldValue(string path, string fieldName, string property, object value)
        {
            IRecSet recSet = GetRecSetByPath(path);
            if (recSet == null)
                throw new ArgumentException("No record set at " + path, "path");
            foreach (IRecord record in recSet)
            {
                IField field = record.GetField(fieldName);
                if (field != null && IsEqual(PropertyOf(field, property), value))
                    return record;
            }
            return null;
        }

        public static string GetUuidFromRecord(IRecord record)
        {
            return record.UUID;
        }

        /// <summary>
        /// Sets a property of the field at path from its text; "StrValue" sets the field's value.
        /// </summary>
        public static void SetFieldValue(string path, string property, string value)
        {
            IField field = GetFieldByPath(path);
            if (property == ElementAttri.STRVALUE)
            {
                object current = field.GetFieldValue();
                field.SetFieldValue(current == null ? value : ConvertText(value, current.GetType()));
                return;
            }

            PropertyInfo info = FindProperty(field, property);
            info.SetValue(field, ConvertText(value, info.PropertyType), null);
        }

        /// <summary>
        /// Checks a property of the node at path ("StrValue": its value as invariant text); throws when it differs.
        /// </summary>
        public static void Assert(string path, string property, object expected)
        {
            INode node = NodeAt(path);
            if (node == null)
                throw new Exception("Assert failed: no node at " + path);

            object actual = PropertyOf(node, property);
            if (!IsEqual(actual, expected))
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Assert failed: {0}.{1} is \"{2}\", expected \"{3}\"", path, property, actual, expected));
            }
        }
        #endregion

        #region private method
        private static IField GetFieldByPath(string path)
        {
            IField field = NodeAt(path) as IField;
            if (field == null)
                throw new ArgumentException("No field at " + path, "path");
            return field;
        }

        private static INode NodeAt(string path)
        {
            INode node = TestingDocument.Root.GetNode(path);
            if (node == null && TestingDocument.CurConfiguration != null)
                node = TestingDocument.Root.GetNode(TestingDocument.CurConfiguration.FullName + path);
            return node;
        }

        private static object PropertyOf(INode node, string property)
        {
            return property == ElementAttri.STRVALUE && node is IField
                ? ((IField)node).StrValueCultureInsensitive
                : FindProperty(node, property).GetValue(node, null);
        }

        private static bool IsEqual(object actual, object expected)
        {
            return Equals(actual, expected) || string.Equals(Convert.ToString(actual, CultureInfo.InvariantCulture), Convert.ToString(expected, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        private static PropertyInfo FindProperty(object node, string property)
        {
            PropertyInfo info = node.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.Instance);
            if (info == null)
                throw new ArgumentException("No property " + property + " on " + node.GetType().Name, "property");
            return info;
        }

        private static object ConvertText(string value, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
                return value;
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }
        #endregion
    }
}
