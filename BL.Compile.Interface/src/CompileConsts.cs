/*
 * FixupStartOrder is a const zero, so callers embed the value when they build.
 */
namespace BL.Compile.Interface
{
    public static class CompileConsts
    {
        public const int FixupStartOrder = 0;

    }
}
