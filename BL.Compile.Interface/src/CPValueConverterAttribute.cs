/*
 * Repeatable class attribute binding a converter to a block and field for a product family and
 * version. Identifier is the block name, so a converter built with the two-argument form, or given
 * a null block name, reports null.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class CPValueConverterAttribute : VersioningAttribute
    {
        //NOTE: if you want to add global value convert in cpmodel, please associate blockname with null
        public string AttachedBlockName { get; set; }

        public string AttachedFieldName { get; set; }

        public CPValueConverterAttribute(ProductFamily proF, string ver) : base(ver, proF)
        {
        }

        public CPValueConverterAttribute(string blockName, string fieldName, ProductFamily proF, string ver)
            : this(proF, ver)
        {
            AttachedBlockName = blockName;
            AttachedFieldName = fieldName;
            Version = ver;
        }

        public override string Identifier
        {
            get { return AttachedBlockName; }
        }
    }
}
