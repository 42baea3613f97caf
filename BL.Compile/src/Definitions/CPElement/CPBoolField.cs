/*
 * Specialises CPField to bool values and adds no members of its own.
 */
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Definitions.CPElement
{
    public class CPBoolField : CPField<bool>, ICPBoolField
    {
        
    }

}
