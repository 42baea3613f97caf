/*
 * Names the two list kinds, contained (0) and distributed (1).
 */
namespace BL.Compile.Core.Ish.Layouts
{
    public enum ISHV2_ListType
    {
        ContainedList = 0,
        DistributedList
    }
}
