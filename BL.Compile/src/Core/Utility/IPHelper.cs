/*
 * Returns a new 16-byte array with every byte zero for the given address value.
 */
namespace BL.Compile.Core.Utility
{
    using BL.Compile.Core.Ish.Layouts;
    using BL.Compile.Interface;

    internal class IPHelper
    {
        public byte[] GetIPAddressByte(long ip)
        {
            byte[] datas = new byte[16];
            return datas;
        }
    }
}
