/*
 * Extension method that turns a field layout into an empty CP field element of the matching kind,
 * then stamps it with the layout's name and the layout itself.
 */
using System;
using System.Linq.Expressions;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Interface;
using BL.Compile.Definitions.CPElement;

namespace BL.Compile.Service.Utility
{
    static class UnpackCPFieldFactory
    {
        /// <summary>
        /// The element type follows the layout class: bool; string for char and string layouts;
        /// signed or unsigned int by the layout's type code; reference for the three reference
        /// layouts; object for byte-array and IP-address layouts.
        /// </summary>
        public static ICPField CreateCPField(this FieldLayout fld)
        {
            ICPField theCPField = null;
            
            if (fld is BoolFieldLayout)
            {
                theCPField = new CPBoolField();
            }
            else if (fld is CharFieldLayout || fld is StringFieldLayout)
            {
                theCPField = new CPStringField();
            }
            else if (fld is IntFieldLayout)
            {
                // An int layout whose type code is neither signed nor unsigned integral is
                // rejected with an exception.
                if (TypeCodeInfo.IsSignedIntegralType(fld.Type))
                {
                    theCPField = new CPIntField();
                }
                else if (TypeCodeInfo.IsUnsignedIntegralType(fld.Type))
                {
                    theCPField = new CPUIntField();
                }
                else
                {
                    throw new Exception("invalid int field type!");
                }
            }
            else if (fld is DynamicItemReferenceFieldLayout || fld is IndexReferenceFieldLayout || fld is ItemReferenceFieldLayout)
            {
                theCPField = new CPRefField();
            }
            else if (fld is ByteArrayFieldLayout || fld is IPAddressFieldLayout)
            {
                // IP-address layouts also set CreateDefaultByteArray on the object field.
                theCPField = new CPObjectField();

                // In below code, need a NEW branch on Method of CPField,
                // and set by setter when creating
                if (fld is IPAddressFieldLayout)
                {
                    (theCPField as CPObjectField).CreateDefaultByteArray = true;
                }
            }

            (theCPField as ICPElement).FullName = fld.Name;
            (theCPField as ICPElement).Name = fld.Name;
            (theCPField as ICPElement).Layout = fld;

            // A layout that matches no branch leaves theCPField null, so the assignments above
            // throw NullReferenceException before this return is reached.
            return theCPField;
        }
    }
}
