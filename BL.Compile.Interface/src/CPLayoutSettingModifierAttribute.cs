/*
 * Repeatable attribute tagging a class or method with a block name, product family and version;
 * Identifier returns the block name, which stays empty when the two-argument constructor is used.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class CPLayoutSettingModifierAttribute : VersioningAttribute
    {
        private string blockName = string.Empty;

        public CPLayoutSettingModifierAttribute(ProductFamily proF, string version)
            : base(version, proF)
        {
        }

        public CPLayoutSettingModifierAttribute(string blkName, ProductFamily proF, string version)
            : this(proF, version)
        {
            blockName = blkName;
        }

        public override string Identifier
        {
            get { return blockName; }
        }
    }
}
