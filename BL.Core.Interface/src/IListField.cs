/*
 * List field contract whose value and default are strings. AllChoices holds every choice's info,
 * ValidChoices the strings currently allowed, and ValueChoiceMap pairs int keys with choice info.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core.Interface
{
    public interface IListField : IField
    {
        ValueChoiceInfo[] AllChoices { get; }
        string[] ValidChoices { get; }
        string Default { get; set; }
        string DefaultOriginal { get; }
        string Value { get; set; }

        IList<KeyValuePair<int, ValueChoiceInfo>> ValueChoiceMap { get; set; }
        IList<ConsMethodInfo> ConValidChoiceItemValue { get; }
        bool TryParseStringValueToValue(string strValue, out string sValue);

        bool UIValidateChoiceItem(string itemValue);
    }

}
