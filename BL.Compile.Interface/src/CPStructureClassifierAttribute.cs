using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    //just used for resolving CPBlockType, and it is not ONLY used to resolve CPBlockType without considering the recSets name.
    //Since if some blockTypes have the same number of structureResolverAttribte with different recset name,this problem can be solved.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class CPStructureClassifierAttribute : VersioningAttribute
    {
        /// <summary>
        /// With AllowMultiple, one target can carry several set names. The two-argument constructor
        /// leaves SetName and Identifier empty.
        /// </summary>
        public string SetName
        {
            get { return _setName; }
        }

        private string _setName = string.Empty;

        public CPStructureClassifierAttribute(ProductFamily proF, string version)
            : base(version, proF)
        {
        }

        public CPStructureClassifierAttribute(string setName, ProductFamily proF, string version)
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
