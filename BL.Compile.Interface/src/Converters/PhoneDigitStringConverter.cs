/*
 * Converts between a phone digit string in a string field (digits, *, # and P) and a CP digit
 * string that codes *, # and P as A, B and C, with "F" for an empty number. Both directions
 * upper-case the text, cut it to MaxLength when that is positive, map the symbols, then drop
 * everything from the first character outside the allowed set.
 */
using System;
using BL.Core.Interface;

namespace BL.Compile.Interface.Converters
{
    public class PhoneDigitStringConverter : AbstractBLValueConverter
    {
        public override void Pack(IField dlField)
        {
            // This converter is very basic. It just restricts the length of the field and replaces some characters.

            if (dlField is IStrField strField)
            {
                // Upper-casing first means a typed p maps to C, and a typed a, b or c passes
                // through as A, B or C, which later unpack as *, # and P.
                string value = strField.Value.ToUpperInvariant();
                if (value == "")
                {
                    // An empty value is coded as "F"; a null value throws on the upper-casing
                    // above.
                    strField.CPValue = "F";
                    return;
                }
                if (strField.MaxLength > 0 && value.Length > strField.MaxLength)
                {
                    value = value.Substring(0, strField.MaxLength);
                }

                value = value.Replace('*', 'A');
                value = value.Replace('#', 'B');
                value = value.Replace('P', 'C');


                // Example: "12*34#P5x6" becomes "12A34BC5X6" and is cut at X to "12A34BC5".
                for (int i = 0; i < value.Length; ++i)
                {
                    if (value[i] != '0' && value[i] != '1' && value[i] != '2' && value[i] != '3' && value[i] != '4' && value[i] != '5' && value[i] != '6' && value[i] != '7' && value[i] != '8' && value[i] != '9'
                        && value[i] != 'A' && value[i] != 'B' && value[i] != 'C')
                    {
                        value = value.Substring(0, i);
                        break;
                    }
                }

                strField.CPValue = value;
            }
            else
            {
                throw new Exception("incorrect type");
            }
        }

        public override void UnPack(IField dlField)
        {
            // This converter is very basic. It just restricts the length of the field and replaces some characters.

            if (dlField is IStrField strField)
            {
                string value = ((string)dlField.CPValue).ToUpperInvariant();
                // Any CP string beginning with F, not just "F" itself, unpacks to an empty value.
                if (value.StartsWith("F", StringComparison.Ordinal))
                {
                    strField.Value = "";
                    return;
                }

                if (strField.MaxLength > 0 && value.Length > strField.MaxLength)
                {
                    value = value.Substring(0, strField.MaxLength);
                }

                value = value.Replace('A', '*');
                value = value.Replace('B', '#');
                value = value.Replace('C', 'P');

                // Example: "12A34BC5" unpacks to "12*34#P5"; a character such as D ends the value
                // there.
                for (int i = 0; i < value.Length; ++i)
                {
                    if (value[i] != '0' && value[i] != '1' && value[i] != '2' && value[i] != '3' && value[i] != '4' && value[i] != '5' && value[i] != '6' && value[i] != '7' && value[i] != '8' && value[i] != '9'
                        && value[i] != '*' && value[i] != '#' && value[i] != 'P')
                    {
                        value = value.Substring(0, i);
                        break;
                    }
                }

                strField.Value = value;
            }
            else
            {
                throw new Exception("incorrect type");
            }
        }
    }
}
