/*
 * Builds, once, a shared map from the names of Record properties whose CreateBLFieldAttribute has
 * CreateBLField set to a type tag, "DateTime" or "String". The SetCommonProperty getter builds the
 * map on its first read under a lock and returns the same instance afterwards. ApplyValue walks
 * that map to copy each listed property of a Record into the same-named field of an IRecord as
 * text, then copies the timestamp.
 */
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;

namespace BL.DBNodeOperation
{
    public class CommonProperty
    {
        public const string DateType_DateTime = "DateTime";
        public const string DateType_String = "String";
        /// <summary>
        /// Guards only the one-time build of setCommonProperty.
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// Stays null until the first read of SetCommonProperty; it is assigned only once the
        /// dictionary is fully filled, so readers that skip the lock never see a partly built map.
        /// </summary>
        private static Dictionary<string, string> setCommonProperty;
        public static Dictionary<string, string> SetCommonProperty
        {
            get
            {
                //Double-Check Locking pattern, used to lazy init setCommonProperty only once.
                if (setCommonProperty == null)
                {
                    lock (lockObj)
                    {
                        if (setCommonProperty == null)
                        {
                            InitCommonProperty();
                        }
                    }
                }

                return setCommonProperty;
            }
        }

        private static void InitCommonProperty()
        {
            PropertyInfo[] p = typeof(Record).GetProperties();
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (PropertyInfo info in p)
            {
                // Properties without the attribute give null here and are left out, as are those
                // whose CreateBLField is false.
                CreateBLFieldAttribute attrib = (CreateBLFieldAttribute)Attribute.GetCustomAttribute(info, typeof(CreateBLFieldAttribute));
                if (attrib != null && attrib.CreateBLField)
                {
                    result.Add(info.Name, ConvertDBFieldType(info.PropertyType));
                }
            }
            setCommonProperty = result;
        }

        private static string ConvertDBFieldType(Type type)
        {
            // Only the type's simple name is compared, so a DateTime? property (name "Nullable`1")
            // is tagged "String", and so is every non-DateTime type.
            return (type.Name == typeof(DateTime).Name) ? DateType_DateTime : DateType_String;
        }

        /// <summary>
        /// Copies in the opposite direction from RecordToDBNodeUtil.HandleCommonPropertyValue, from
        /// a Record to the matching IRecord fields.
        /// </summary>
        public static void ApplyValue(Record node, IRecord record)
        {
            //For DOS Client, use InvariantCulture CultureInfo, to localize language.
            CultureInfo culturebackup = Thread.CurrentThread.CurrentCulture;

            try
            {
                // Makes value.ToString() below format dates and numbers with the invariant
                // culture; the finally block puts the caller's culture back even when a field is
                // missing and an exception is thrown.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                foreach (KeyValuePair<string, string> info in SetCommonProperty)
                {
                    IField field = record.GetField(info.Key);
                    // A missing field stops the whole copy with an exception; fields handled
                    // before it keep their new values.
                    if (field == null)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(CultureInfo.InvariantCulture, "ApplyValue(), Record {1}, the Field {0} not found.\n", info.Key, record.FullName);

                        // The hash codes are only added when the record has a document and its
                        // parent set has a DefRecord.
                        if (record.Document != null && ((record.Parent as IRecSetInternal).DefRecord != null))
                        {
                            sb.AppendFormat(CultureInfo.InvariantCulture, "Doc hash: '{0}', " +
                                "Record hash: '{1}', " +
                                "DefRecord hash: '{2}'.",
                                record.Document.GetHashCode(),
                                record.GetHashCode(),
                                (record.Parent as IRecSetInternal).DefRecord.GetHashCode());
                        }

                        string errMsg = sb.ToString();

                        throw new Exception(String.Format(CultureInfo.InvariantCulture, errMsg));
                    }

                    // Reads the property by name through reflection on the node's runtime type.
                    object value = node.GetType().GetProperty(info.Key).GetValue(node, null);
                    // A null property value is written as an empty string.
                    string valueStr = value == null ? String.Empty : value.ToString();
                    field.SetFieldValue(valueStr);
                }

                // The timestamp is copied only after every common property has been written.
                record.Timestamp = node.Timestamp;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culturebackup;
            }
        }
    }
}
