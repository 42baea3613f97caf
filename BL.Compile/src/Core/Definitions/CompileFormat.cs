/*
 * Names four compile formats as enum members, numbered 0 to 3 in declaration order.
 */
namespace BL.Compile.Core.Definitions
{
    public enum CompileFormat
    {
        PBA,
        XML,
        NA,
        EEPROM
    }
}
