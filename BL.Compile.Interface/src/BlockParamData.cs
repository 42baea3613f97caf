/*
 * Carries block parameters; here only an LED size integer.
 */
namespace BL.Compile.Interface
{
    public class BlockParamData
    {
        public int LEDSize { get; set; }
    }
}
