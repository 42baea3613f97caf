namespace BL.Compile.Interface.Interface
{
    /// <summary>
    /// The compile settings of a product family (the compiler's own service adds what it reads).
    /// </summary>
    public interface ICompileSettingService
    {
    }
}
