/*
 * Field contract that adds a read-only int value to ICPField.
 */
namespace BL.Compile.Interface
{
    public interface ICPIntField : ICPField
    {
        int IntValue
        {
            get;
        }
    }
}
