/*
 * A string-valued field whose default is the empty string rather than null.
 */
using BL.Compile.Interface;

namespace BL.Compile.Definitions.CPElement
{
    public class CPStringField : CPField<string>, ICPStringField
    {
        public string Value => (string) CPValue;

        public override void AssignToDefault()
        {
            CPValue = string.Empty;
        }
    }
}
