namespace BL.Compile.Interface
{
    /// <summary>
    /// A CP field that holds a bool.
    /// </summary>
    public interface ICPBoolField : ICPField
    {
    }
}
