/*
 * Public two-method contract for a worker that reads and closes.
 */
namespace SSLMangrComp.ConnectionLayer
{
    public interface IServerWorker
    {
        void Close();

        void Read();
    }
}
