/*
 * Declares the callback type through which connection-layer errors are delivered as ErrorReport
 * values.
 */
namespace SSLMangrComp.ConnectionLayer
{
    public delegate void ErrorReceivedHandle(ErrorReport error);
}
