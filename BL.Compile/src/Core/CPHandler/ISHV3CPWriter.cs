/*
 * Holds only an empty constructor; it has no state or behaviour.
 */
namespace BL.Compile.Core.CPHandler
{
    class ISHV3CPWriter
    {
        public ISHV3CPWriter()
        {
        }
    }
}
