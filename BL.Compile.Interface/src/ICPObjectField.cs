/*
 * Object field contract that adds a flag for creating a default byte array.
 */
namespace BL.Compile.Interface
{
    public interface ICPObjectField : ICPField
    {
        bool CreateDefaultByteArray { get; set; }
    }
}
