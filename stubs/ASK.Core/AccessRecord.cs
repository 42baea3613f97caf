// Stand-in for the outside library ASK.Core: AccessRecord, the access control list (ACL) of a system key.
// It holds the access elements that the key enables, value ranges for range fields and, optionally, the key's
// access level (Level). Its XML form:
//   <AccessRecord Name="..." Level="FullAccess" FieldCode="hex">
//     <Element Id="WRITE_PROTECT_RADIO_ELEMENT" />
//     <Range Id="TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT" Min="100" Max="199" />
//   </AccessRecord>
// A field code is a hex bit mask over the legacy element numbers (AccessElementLegacyIDType): bit n-1 (from the
// right) enables element n. Without Level, a record that enables every legacy field element with no range is
// unlimited (with or without write protect), any other is limited.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ASK.Interface;

namespace ASK.Core
{
    public class AccessRecord
    {
        private readonly HashSet<string> enabled = new HashSet<string>(StringComparer.Ordinal);
        private readonly Dictionary<string, List<AccessRangeField>> ranges = new Dictionary<string, List<AccessRangeField>>(StringComparer.Ordinal);
        private KeyAccessLevelType? level;

        private AccessRecord(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Creates an access record from a field code
        /// </summary>
        /// <param name="name">Name of the record</param>
        /// <param name="fieldCode">Hex bit mask of the enabled legacy access elements</param>
        /// <param name="otapEnabled">Whether the record enables OTAP</param>
        /// <param name="rangeLimits">Value ranges of range fields, or null for none</param>
        public AccessRecord(string name, string fieldCode, bool otapEnabled, IEnumerable<AccessRangeField> rangeLimits)
            : this(name)
        {
            AddFieldCode(fieldCode);

            if (otapEnabled)
            {
                enabled.Add(AccessElementIDType.OTAP_ELEMENT.ToString());
            }

            foreach (AccessRangeField range in rangeLimits ?? Enumerable.Empty<AccessRangeField>())
            {
                AddRange(range);
            }
        }

        /// <summary>
        /// Creates an access record from its XML element
        /// </summary>
        /// <param name="acl">The AccessRecord element</param>
        /// <param name="strict">True to refuse unknown entries and element IDs, false to skip them</param>
        public AccessRecord(XmlElement acl, bool strict)
            : this(acl == null ? null : acl.GetAttribute("Name"))
        {
            if (acl == null)
                throw new ArgumentNullException("acl");

            AddFieldCode(acl.GetAttribute("FieldCode"));

            string levelText = acl.GetAttribute("Level");
            if (levelText.Length > 0)
            {
                level = (KeyAccessLevelType)Enum.Parse(typeof(KeyAccessLevelType), levelText);
            }

            foreach (XmlElement entry in acl.ChildNodes.OfType<XmlElement>())
            {
                string id = entry.GetAttribute("Id");
                AccessElementIDType elementId;
                bool isNew = Enum.TryParse(id, false, out elementId) && Enum.IsDefined(typeof(AccessElementIDType), id);
                bool known = isNew || Enum.IsDefined(typeof(AccessElementLegacyIDType), id);

                if (entry.Name == "Element" && known)
                {
                    enabled.Add(id);
                }
                else if (entry.Name == "Range" && isNew && FeatureSchemaManager.GetAccessElement(elementId) is AccessRangeField)
                {
                    AddRange(new AccessRangeField(elementId,
                        XmlConvert.ToInt32(entry.GetAttribute("Min")), XmlConvert.ToInt32(entry.GetAttribute("Max"))));
                }
                else if (strict)
                {
                    throw new XmlException("Invalid access record entry: " + entry.OuterXml);
                }
            }
        }

        public string Name { get; private set; }

        /// <summary>
        /// Whether the record enables OTAP
        /// </summary>
        public bool OPTAPState
        {
            get { return IsAccessElementEnabled(AccessElementIDType.OTAP_ELEMENT); }
        }

        /// <summary>
        /// Whether the record enables writing the radio's write protection
        /// </summary>
        public bool IsWriteProtected()
        {
            return IsAccessElementEnabled(AccessElementIDType.WRITE_PROTECT_RADIO_ELEMENT);
        }

        public bool IsAccessElementEnabled(AccessElementIDType id)
        {
            return NamesOf(id).Any(enabled.Contains);
        }

        /// <summary>
        /// Whether the value is allowed for the element: it must be enabled, within its schema range and, where
        /// the record limits it, within one of the record's ranges
        /// </summary>
        public bool IsRangeValueValid(AccessElementIDType id, int value)
        {
            if (!IsAccessElementEnabled(id))
                return false;

            AccessRangeField field = FeatureSchemaManager.GetAccessElement(id) as AccessRangeField;
            if (field != null && !field.Contains(value))
                return false;

            List<AccessRangeField> limits = NamesOf(id).Where(ranges.ContainsKey).SelectMany(n => ranges[n]).ToList();
            return limits.Count == 0 || limits.Any(r => r.Contains(value));
        }

        public KeyAccessLevelType GetKeyAccessLevelType()
        {
            if (level.HasValue)
                return level.Value;

            bool allFields = ranges.Count == 0 && Enum.GetValues(typeof(AccessElementLegacyIDType))
                .Cast<AccessElementLegacyIDType>()
                .Where(e => e > AccessElementLegacyIDType.UNDEFINED && e <= AccessElementLegacyIDType.LAST_FIELD_ELEMENT &&
                            e != AccessElementLegacyIDType.WRITE_PROTECT_RADIO_ELEMENT)
                .All(e => enabled.Contains(e.ToString()));

            if (!allFields)
                return KeyAccessLevelType.LIMITED_ACC;

            return IsWriteProtected() ? KeyAccessLevelType.UNLIMITED_AND_WRITE_PROTECTED : KeyAccessLevelType.UNLIMITED;
        }

        public string ToXMLString()
        {
            XElement root = new XElement("AccessRecord", new XAttribute("Name", Name ?? string.Empty));
            if (level.HasValue)
            {
                root.Add(new XAttribute("Level", level.Value.ToString()));
            }

            foreach (string id in enabled.Where(n => !ranges.ContainsKey(n)).OrderBy(n => n, StringComparer.Ordinal))
            {
                root.Add(new XElement("Element", new XAttribute("Id", id)));
            }

            foreach (KeyValuePair<string, List<AccessRangeField>> limit in ranges.OrderBy(r => r.Key, StringComparer.Ordinal))
            {
                foreach (AccessRangeField range in limit.Value)
                {
                    root.Add(new XElement("Range", new XAttribute("Id", limit.Key),
                        new XAttribute("Min", range.Min), new XAttribute("Max", range.Max)));
                }
            }

            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Union of two access records: what either enables, with the ranges of both
        /// </summary>
        public static AccessRecord Union(AccessRecord first, AccessRecord second)
        {
            if (first == null)
                return second;
            if (second == null)
                return first;

            AccessRecord union = new AccessRecord(first.Name);
            union.enabled.UnionWith(first.enabled);
            union.enabled.UnionWith(second.enabled);

            foreach (string id in union.enabled)
            {
                bool firstLimited = first.ranges.ContainsKey(id) || !first.enabled.Contains(id);
                bool secondLimited = second.ranges.ContainsKey(id) || !second.enabled.Contains(id);

                // an element that one record enables without limits stays without limits
                if (firstLimited && secondLimited)
                {
                    List<AccessRangeField> limits = new List<AccessRangeField>();
                    if (first.ranges.ContainsKey(id)) limits.AddRange(first.ranges[id]);
                    if (second.ranges.ContainsKey(id)) limits.AddRange(second.ranges[id]);
                    union.ranges[id] = limits;
                }
            }

            union.level = Rank(first.level) >= Rank(second.level) ? first.level : second.level;
            return union;
        }

        private static int Rank(KeyAccessLevelType? type)
        {
            if (!type.HasValue)
                return 0;
            if (type == KeyAccessLevelType.KeyManagement)
                return 3;
            if (type == KeyAccessLevelType.FullAccess)
                return 2;
            return 1;
        }

        private void AddRange(AccessRangeField range)
        {
            string id = range.Id.ToString();
            enabled.Add(id);

            List<AccessRangeField> limits;
            if (!ranges.TryGetValue(id, out limits))
            {
                ranges[id] = limits = new List<AccessRangeField>();
            }

            limits.Add(range);
        }

        private void AddFieldCode(string fieldCode)
        {
            if (String.IsNullOrEmpty(fieldCode))
                return;

            for (int c = 0; c < fieldCode.Length; c++)
            {
                int nibble = Convert.ToInt32(fieldCode[fieldCode.Length - 1 - c].ToString(), 16);
                for (int b = 0; b < 4; b++)
                {
                    int elementNumber = c * 4 + b + 1;
                    if ((nibble & (1 << b)) != 0 && Enum.IsDefined(typeof(AccessElementLegacyIDType), elementNumber))
                    {
                        enabled.Add(((AccessElementLegacyIDType)elementNumber).ToString());
                    }
                }
            }
        }

        private static IEnumerable<string> NamesOf(AccessElementIDType id)
        {
            return Enum.GetNames(typeof(AccessElementIDType))
                       .Where(n => (AccessElementIDType)Enum.Parse(typeof(AccessElementIDType), n) == id);
        }
    }
}
