/*
 * A long-valued field that can also be read as an int.
 */
using System;
using System.Globalization;
using BL.Compile.Interface;

namespace BL.Compile.Definitions.CPElement
{
    public class CPIntField : CPField<long>, ICPIntField
    {
        public int IntValue
        {
            get
            {
                // A null value converts to 0, and values outside the int range throw
                // OverflowException.
                return Convert.ToInt32(CPValue, CultureInfo.InvariantCulture);
            }
        }
    }
}
