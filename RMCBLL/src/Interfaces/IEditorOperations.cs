namespace RMCBLL.Interfaces
{
    /// <summary>
    /// The editor operations RMCBLLFactory hands out; no client calls one of them through this interface
    /// </summary>
    public interface IEditorOperations
    {
    }
}
