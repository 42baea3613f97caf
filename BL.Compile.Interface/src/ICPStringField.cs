/*
 * Field contract that adds a read-only string value to ICPField.
 */
namespace BL.Compile.Interface
{
    public interface ICPStringField : ICPField
    {
        string Value
        {
            get;

        }

    }
}
