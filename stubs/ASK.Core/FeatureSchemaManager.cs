// Stand-in for the outside library ASK.Core: the schema of access elements (FeatureSchemaManager,
// AccessElement, AccessRangeField). Every access element is a flag that a key's access record enables or not;
// the ID-valued ones are range fields, whose values a record may limit to ranges.
using System;
using System.Collections.Generic;
using ASK.Interface;

namespace ASK.Core
{
    public class AccessElement
    {
        public AccessElement(AccessElementIDType id)
        {
            Id = id;
        }

        public AccessElementIDType Id { get; private set; }
    }

    public class AccessRangeField : AccessElement
    {
        public AccessRangeField(AccessElementIDType id, int min, int max) : base(id)
        {
            Min = min;
            Max = max;
        }

        /// <summary>Lowest value of the range</summary>
        public int Min { get; private set; }

        /// <summary>Highest value of the range</summary>
        public int Max { get; private set; }

        public bool Contains(int value)
        {
            return value >= Min && value <= Max;
        }
    }

    public static class FeatureSchemaManager
    {
        private const int MaxUnitId = 0xFFFFFF;

        private static readonly Dictionary<AccessElementIDType, AccessRangeField> rangeFields =
            new Dictionary<AccessElementIDType, AccessRangeField>
            {
                { AccessElementIDType.TRK_SYS_GEN_UNIT_ID_ELEMENT, new AccessRangeField(AccessElementIDType.TRK_SYS_GEN_UNIT_ID_ELEMENT, 1, MaxUnitId) },
                { AccessElementIDType.TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT, new AccessRangeField(AccessElementIDType.TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT, 1, MaxUnitId) },
                { AccessElementIDType.RADIO_ID, new AccessRangeField(AccessElementIDType.RADIO_ID, 1, MaxUnitId) },
            };

        /// <summary>
        /// Gets the schema element of the given access element ID
        /// </summary>
        public static AccessElement GetAccessElement(AccessElementIDType id)
        {
            AccessRangeField range;
            if (rangeFields.TryGetValue(id, out range))
            {
                return range;
            }

            return Enum.IsDefined(typeof(AccessElementIDType), id) ? new AccessElement(id) : null;
        }
    }
}
