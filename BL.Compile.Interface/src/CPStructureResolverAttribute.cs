/*
 * Repeatable attribute tagging a class or method with a set name, plus the product family and
 * version kept by the base class; Identifier returns that set name, which is empty when the
 * two-argument constructor is used.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class CPStructureResolverAttribute : VersioningAttribute
    {
        /// <summary>
        /// Reserved identifier strings, distinct from each other, for the default resolver and for
        /// the embedded-set default; they are compared only as whole strings.
        /// </summary>
        public const string DEFAULT_RESOLVER =
			"DEFAULT_CPBLOCKTYPE_RESOLVER_3432343222234098080123092139283017769803909";

        public const string DEFAULT_EMBEDDEDSET_RESOLVER =
			"DEFAULT_CPBLOCKTYPE_RESOLVER_534534534567889087877676555434343556677776";

        public string SetName
        {
            get { return _setName; }
        }

        private string _setName = string.Empty;

        public CPStructureResolverAttribute(ProductFamily proF, string version)
            : base(version, proF)
        {
        }

        public CPStructureResolverAttribute(string setName, ProductFamily proF, string version)
            : this(proF, version)
        {
            _setName = setName;
        }

        public override string Identifier
        {
            get { return _setName; }
        }
    }
}
