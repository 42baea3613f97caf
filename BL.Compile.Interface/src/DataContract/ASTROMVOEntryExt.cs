/*
 * Adds one settable string property, SecuirtyPartitionVersion, to the inherited ASTROMVOEntry
 * contract.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using System;
namespace BL.Compile.Interface.DataContract
{
    /// <summary>
    /// Extended ASTROMVOEntry
    /// </summary>
    public class ASTROMVOEntryExt : ASTROMVOEntry
    {
        public String SecuirtyPartitionVersion { get; set; }
    }
}
