/*
 * Field contract that adds a read-only int IntValue, the same shape as ICPIntField.
 */
namespace BL.Compile.Interface
{
    public interface ICPUIntField : ICPField
    {
        int IntValue
        {
            get;

        }
    }
}
