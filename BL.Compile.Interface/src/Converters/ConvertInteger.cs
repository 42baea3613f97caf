/*
 * Two converter delegate types: int to int, and IField plus context to object.
 */
using BL.Core.Interface;

namespace BL.Compile.Interface.Converters
{
    public delegate int ConvertInteger(int value);

    public delegate object ExecuteConverterFunc(IField field, object context);
}
