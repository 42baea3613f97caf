/*
 * Integer field contract mirroring IDecimalField with int values: value, default, bounds, step and
 * range sections with Original counterparts, choice maps, parsing and SetFieldRange. Here
 * RangeSection is settable but Step is read-only, so a new step comes only through SetFieldRange.
 */
using System.Collections.Generic;

namespace BL.Core.Interface
{
    public interface IIntegerField : INumericField
    {
        int Value { get; set; }
        int Default { get; set; }
        int DefaultOriginal { get;}
        int Min { get; }
        int MinOriginal { get; }
        int Max { get; }
        int MaxOriginal { get; }
        int Step { get; }
        int StepOriginal { get;}
        int[][] RangeSection { get; set; }
        int[][] RangeSectionOriginal{ get; }

        IList<KeyValuePair<int, string>> CustomValueChoiceMap { get; }

        IList<KeyValuePair<int, ValueChoiceInfo>> CustomValueChoiceMapData { get; set; }
        bool TryParseStringValueToValue(string strValue, out int iValue);

        void SetFieldRange(int[][] rangeSection, int step);
    }
}
