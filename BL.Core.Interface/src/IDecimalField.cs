/*
 * Decimal field contract. Value, default, bounds, step and range sections each have an Original
 * counterpart. It also holds a custom choice map pairing values with display text or choice info,
 * string parsing, and SetFieldRange, which replaces sections and step together. Unlike
 * IIntegerField, Step has a setter while RangeSection is read-only.
 */
using System.Collections.Generic;

namespace BL.Core.Interface
{
    public interface IDecimalField : INumericField
    {
        decimal Value { get; set; }
        decimal Default { get; set; }
        decimal DefaultOriginal { get;}
        decimal Min { get; }
        decimal MinOriginal { get; }
        decimal Max { get; }
        decimal MaxOriginal { get; }
        decimal Step { get; set; }
        decimal StepOriginal { get; }
        decimal[][] RangeSection { get;}
        decimal[][] RangeSectionOriginal { get;}

        //every item is one pair, Key is value, Value is the diaplay
        IList<KeyValuePair<decimal, string>> CustomValueChoiceMap { get; }
        IList<KeyValuePair<decimal, ValueChoiceInfo>> CustomValueChoiceMapData { get; set; }

        bool TryParseStringValueToValue(string strValue, out decimal dValue);

        void SetFieldRange(decimal[][] rangeSection, decimal step);
    }
}
