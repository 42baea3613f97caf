/*
 * Converts between a three-octet string such as "192.168.1" in a string field and a numeric CP
 * value that holds those octets in the top three bytes of 32. Pack builds the number; UnPack turns
 * it back through IPAddress parsing and keeps the first three address bytes.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using System.Globalization;
    using System.Net;
    using BL.Core.Interface;
    using Pritatro.CommonCPS.Server.CommonDBConstants;

    public class CPIPAddressConverterThreeSection : AbstractBLValueConverter {
        public CPIPAddressConverterThreeSection()
        {
        }

        public override void UnPack(IField dlField) {
            ulong ip = Convert.ToUInt64(dlField.CPValue, CultureInfo.InvariantCulture);
            if (IPAddress.TryParse(Convert.ToString(ip, CultureInfo.InvariantCulture), out IPAddress ipvalue))
            {
                byte[] ipArray = ipvalue.GetAddressBytes();
                if (dlField is IStrField field)
                {
                    field.Value = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", ipArray[0], ipArray[1], ipArray[2]);
                }
            }
            else
                throw new Exception("vvvvvvvvvvv");
        }

        public override void Pack(IField dlField) {
            if(dlField is IStrField field)
            {
                string value = field.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    string[] s = value.Split('.');
                    long result;

                    long[] local = new long[3];
                    // Missing parts stay 0, parts past the third are ignored and a non-numeric
                    // part becomes 0; an empty value leaves the CP value untouched.
                    for (int i = 0; i< s.Length && i < local.Length; i++)
                    {                        
                        if (!long.TryParse(s[i], out result))
                        {
                            local[i] = 0;
                        }
                        else
                        {
                            local[i] = result;
                        }
                    }

                    field.CPValue = ((local[0]) << 24) + ((local[1]) << 16) +
                                   ((local[2]) << 8);                    
                }
            }
        }
    }
}
