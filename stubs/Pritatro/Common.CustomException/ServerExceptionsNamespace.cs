// Stand-in for the outside library Pritatro.Common.CustomException: the server's exception namespace, which the parts
// import and take no member of, so it holds one empty marker type.
namespace Pritatro.Common.CustomException.ServerCustomException.ServerExceptions
{
    internal static class ServerExceptionsNamespace
    {
    }
}
