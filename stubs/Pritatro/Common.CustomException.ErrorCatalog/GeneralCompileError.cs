// Stand-in for the outside library Pritatro.Common.CustomException.ErrorCatalog: the catalogue of error codes
// that the compiler throws with; only the codes it uses.
namespace Pritatro.Common.CustomException.ErrorCatalog
{
    /// <summary>
    /// Errors of the compiler's callbacks.
    /// </summary>
    public enum GeneralCompileError
    {
        FixupError,
        UnpackingError
    }
}
