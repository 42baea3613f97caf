// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the mark on a product family that
// says which PAC (product line plug-in set) serves it.
using System;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DefinedPACTypeAttribute : Attribute
    {
        public DefinedPACTypeAttribute(PACType pacType)
        {
            this.PACType = pacType;
        }

        public PACType PACType { get; private set; }
    }
}
