/*
 * Packing and unpacking are both no-ops, so fields using this converter keep their values.
 */
using BL.Core.Interface;

namespace BL.Compile.Interface.Converters
{
    public class CPByteArrayConverter : AbstractBLValueConverter
    {
        public override void Pack(IField dlField)
        {
        }

        public override void UnPack(IField dlField)
        {
        }
    }
}
