/*
 * Holds the string key ListCapacity as a const, which callers embed when they build.
 */
namespace BL.Compile.Interface
{
    public static class CPLayoutProperties
    {
        public const string ListCapacity = "ListCapacity";
    }
}
