/*
 * Item name contract: an int type and an int id.
 */
namespace BL.Compile.Interface
{
    public interface IIshItemName
    {
        int Type { get; }
        int Id { get; }
    }
}
