// Stand-in for the outside library Pritatro.Common.CustomException: the error code enums that the parts name.
namespace Pritatro.Common.CustomException
{
    public enum CPSErrorCodes
    {
    }

    public enum CommonErrorCode
    {
    }
}
