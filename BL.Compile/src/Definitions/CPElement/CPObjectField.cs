/*
 * An object-valued field whose default can be a zero-filled byte array sized by its layout,
 * instead of null.
 */
using BL.Compile.Core;
using BL.Compile.Interface;

namespace BL.Compile.Definitions.CPElement
{
    public class CPObjectField : CPField<object>, ICPObjectField
    {
        public bool CreateDefaultByteArray { get; set; }

        public override void AssignToDefault()
        {
            if (CreateDefaultByteArray)
            {
                // E.g. a layout of size 4 gives new byte[4]; without the option, the base default
                // stores null and raises the null flag.
                CPValue = new byte[Layout.Size];
            }
            else
            {
                base.AssignToDefault();
            }
        }

        public override ICPField MakeCopy()
        {
            var cpfield = base.MakeCopy() as CPObjectField;
            // The option is copied here because the base MakeCopy carries only the name, layout
            // and value.
            cpfield.CreateDefaultByteArray = CreateDefaultByteArray;
            return cpfield;
        }
    }
}
