/*
 * A ulong-valued field that can also be read as an int.
 */
using BL.Compile.Interface;

namespace BL.Compile.Definitions.CPElement
{
    public class CPUIntField : CPField<ulong>, ICPUIntField
    {
        public int IntValue
        {
            // Unboxes the stored ulong, so a null value throws here.
            get { return (int) ((ulong) base.CPValue); }
        }
    }
}
