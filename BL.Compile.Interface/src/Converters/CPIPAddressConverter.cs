/*
 * Converts between a dotted IPv4 string in a string field and a 16-byte CP array whose last four
 * bytes hold the address. Pack parses the octets into an integer, lowest byte first, and copies
 * its bytes to indices 12 to 15. UnPack reads those four bytes back in the same order, so the two
 * round-trip. Both throw when the field isn't a string field.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using BL.Core.Interface;
    using Pritatro.CommonCPS.Server.CommonDBConstants;

    public class CPIPAddressConverter : AbstractBLValueConverter {
        public CPIPAddressConverter()
        {
        }

        public override void UnPack(IField dlField) {
            byte[] val = (byte[])dlField.CPValue;

            // Only bytes 12 to 15 are read, so the CP array must be at least 16 long; byte 12
            // becomes the first octet.
            long ip = (val[12]);
            ip += (long)val[13]  << 8;
            ip += (long)val[14]  << 16;
            ip += (long)val[15]  << 24;

            if (dlField is IStrField field)
            {
                field.Value = ((byte)ip).ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                    ((byte)(ip >> 8)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                    ((byte)(ip >> 16)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                    ((byte)(ip >> 24)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
                throw new Exception("vvvvvvvvvvv");
        }

        public override void Pack(IField dlField) {
            long ipAddress = 0;
            if (dlField is IStrField strField) {

                string value = strField.Value;
                if (string.IsNullOrEmpty(value))
                {
                    // An empty or null value packs as all-zero address bytes.
                    value = "0.0.0.0";
                }

                // Splitting into at most 5 parts leaves 5 elements when there is an extra dot, so
                // "1.2.3.4.5" fails the count check.
                string[] ipArray = value.Split(new char[] { '.' }, 5);
                if (ipArray.Length != 4) {
                    throw new ArgumentException("Invalid IP - TO BE Added to Resource");
                }
                for (int i = 0; i < 4; i++) {
                    int radix = 10;
                    // A 0x prefix means hexadecimal and any other leading zero means octal, so
                    // "0x1F" is 31 and "010" is 8; a lone "0" is read as octal 0.
                    if (ipArray[i].ToUpperInvariant().StartsWith("0X", StringComparison.Ordinal)) {
                        radix = 16;
                    } else if (ipArray[i].ToUpperInvariant().StartsWith("0", StringComparison.Ordinal)) {
                        radix = 8;
                    }

                    long s = Convert.ToInt32(ipArray[i], radix);
                    if (s < 0 || s > 0xFF) {
                        throw new ArgumentException("Octet lager than 255 - TO BE Added to Resource");
                    }
                    ipAddress += s << (8 * i);
                }

                byte[] ip = new byte[16];

                byte[] value_b = new byte[4] { (byte)ipAddress,
                                               (byte)(ipAddress >> 8*1),
                                               (byte)(ipAddress >> 8*2),
                                               (byte)(ipAddress >> 8*3) };
                value_b.CopyTo(ip, 12);

                ((IField)strField).CPValue = ip;
            }
            else 
                throw new Exception("Incorrect bl type");
        }
    }
}
