/*
 * Converts between a 32-digit hex CP string and a 36-character hyphenated UUID string in a string
 * field. The first three groups are stored with their bytes reversed, two hex digits per byte,
 * while the last 16 digits keep their order. UnPack undoes the reversal, so the two round-trip
 * apart from letter case.
 */
namespace BL.Compile.Interface.Converters {
    using BL.Core.Interface;
    using System;
    using Pritatro.CommonCPS.Server.CommonDBConstants;

        public class CPUUIDConverter : AbstractBLValueConverter {

            public CPUUIDConverter()
            {

            }

            /// <summary>
            /// Example: "33221100554477668899AABBCCDDEEFF" unpacks to
            /// "00112233-4455-6677-8899-AABBCCDDEEFF".
            /// </summary>
            public override void UnPack(IField dlField) {

            string cpValue = (string)dlField.CPValue;

            // A null CP value, or any length other than 32, leaves the field value empty.
            string guiValue = "";
            if (cpValue != null && cpValue.Length == 32)
            {
                string num1 = cpValue.Substring(0,8);
                string num2 = cpValue.Substring(8,4);
                string num3 = cpValue.Substring(12,4);
                string num4 = cpValue.Substring(16,2);
                string num5 = cpValue.Substring(18,2);
                string num6 = cpValue.Substring(20,12);
               
                guiValue = num1.Substring(6,2) + num1.Substring(4,2) + num1.Substring(2,2) + num1.Substring(0,2) + "-" +
                        num2.Substring(2,2) + num2.Substring(0,2) + "-" +
                        num3.Substring(2,2) + num3.Substring(0,2) + "-" +
                        num4 + num5 + "-" +
                        num6;
                
            }          

            // The field must be a string field; for any other field the as-cast yields null and
            // setting Value throws.
            IStrField m_field = dlField as IStrField;
            m_field.Value = guiValue.ToUpperInvariant();

        }

            public override void Pack(IField dlField) {

            IStrField m_field = dlField as IStrField;
            string guiValue = m_field.Value;
            string cpValue = "";

            // Groups are taken at fixed offsets and the hyphen positions are skipped without being
            // checked, so any 36-character value is sliced this way.
            if (guiValue != null && guiValue.Length == 36)
            {
                string num1 = guiValue.Substring(0, 8);
                string num2 = guiValue.Substring(9, 4);
                string num3 = guiValue.Substring(14, 4);
                string num4 = guiValue.Substring(19, 2);
                string num5 = guiValue.Substring(21, 2);
                string num6 = guiValue.Substring(24, 12);

                // The first three groups are parsed as hex numbers, so a non-hex character there
                // throws FormatException.
                ulong js1 = Convert.ToUInt64(num1,16);
                uint js2 = Convert.ToUInt32(num2, 16);
                uint js3 = Convert.ToUInt32(num3, 16);

                byte[] js1Bytes = new byte[4];
                // Splits each number into bytes lowest first, so the digit pairs come out
                // reversed: 0A1B2C3D yields bytes 3D, 2C, 1B, 0A.
                for (int i = 0; i < js1Bytes.Length; i++)
                {
                    js1Bytes[i] = (byte)(js1 & 0xFF);
                    js1 = js1 >> 8;
                }

                byte[] js2Bytes = new byte[2];
                for (int i = 0; i < js2Bytes.Length; i++)
                {
                    js2Bytes[i] = (byte)(js2 & 0xFF);
                    js2 = js2 >> 8;
                }

                byte[] js3Bytes = new byte[2];
                for (int i = 0; i < js3Bytes.Length; i++)
                {
                    js3Bytes[i] = (byte)(js3 & 0xFF);
                    js3 = js3 >> 8;
                }

                // Convert.ToString gives lowercase hex, and bytes below 16 get a leading zero so
                // each byte keeps two digits.
                for (int i = 0; i < js1Bytes.Length; i++)
                {
                    if (js1Bytes[i] < 16) {
                        cpValue += ("0" + Convert.ToString(js1Bytes[i], 16));
                    }
                    else {
                        cpValue += Convert.ToString(js1Bytes[i], 16);
                    }
                }

                for (int i = 0; i < js2Bytes.Length; i++)
                {
                    if (js2Bytes[i] < 16) {
                        cpValue += ("0" + Convert.ToString(js2Bytes[i], 16));
                    } else {
                        cpValue += Convert.ToString(js2Bytes[i], 16);
                    }
                 }

                for (int i = 0; i < js3Bytes.Length; i++) {
                    if (js3Bytes[i] < 16) {
                        cpValue += ("0" + Convert.ToString(js3Bytes[i], 16));
                    } else {
                        cpValue += Convert.ToString(js3Bytes[i], 16);
                    }
                }

                string num7 = num6.Substring(0, 2);
                string num8 = num6.Substring(2, 2);
                string num9 = num6.Substring(4, 2);
                string num10 = num6.Substring(6, 2);
                string num11 = num6.Substring(8, 2);
                string num12 = num6.Substring(10, 2);

                // The last 16 digits are copied in order and upper-cased without validation, so
                // the result is lowercase in its first 16 digits and uppercase in the rest.
                cpValue += num4.ToUpperInvariant() + num5.ToUpperInvariant() + num7.ToUpperInvariant() + num8.ToUpperInvariant() + num9.ToUpperInvariant() + num10.ToUpperInvariant()
                        + num11.ToUpperInvariant() + num12.ToUpperInvariant();
            }

            // Any other length stores an empty CP string. Example:
            // "00112233-4455-6677-8899-AABBCCDDEEFF" packs to "33221100554477668899AABBCCDDEEFF".
            dlField.CPValue = cpValue;

        }
    }

}
