/*
 * Declares one method, Convert, that produces a BL.Compile.Interface.ILayout.
 */
namespace BL.Compile.Data
{
    public interface IFieldLayoutConverter
    {
        BL.Compile.Interface.ILayout Convert();
    }
}
