/*
 * Output contract that writes a whole byte array in one call.
 */
namespace BL.Compile.Interface
{
    public interface IIOProvider
    {
        void WriteAllBytes(byte[] data);
    }
}
