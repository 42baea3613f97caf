/*
 * Skips unpacking entirely for documents whose codeplug version is exactly R01.00.00, leaving the
 * reference field untouched; other versions unpack normally.
 */
using BL.Core.Interface;

namespace BL.Compile.Interface.Converters
{
    public class BLRefFieldConverterForR01 : BLRefFieldConverter
    {
        public override void UnPack(IField dlField)
        {
            if (dlField.Document.CodeplugVersion != "R01.00.00")
            {
                base.UnPack(dlField);
            }
        }
    }
}
