/*
 * Logging contract with one method that takes a message string.
 */
namespace BL.Compile.Interface
{
    public interface ICallbackLoger
    {
        void Log(string msg);

    }
}
