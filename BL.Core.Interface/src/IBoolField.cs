/*
 * Boolean field contract: current value, settable default, the default as first defined, and
 * string parsing.
 */
namespace BL.Core.Interface
{
    public interface IBoolField : IField
    {
        bool Value { get; set; }
        bool Default { get; set; }
        bool DefaultOriginal { get; }

        bool TryParseStringValueToValue(string strValue, out bool vValue);
    }
}
