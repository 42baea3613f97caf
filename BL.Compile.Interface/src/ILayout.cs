/*
 * Layout contract that gives a name and an int size.
 */
namespace BL.Compile.Interface
{
    public interface ILayout
    {
        string Name { get; }
        int Size { get; }
    }
}
