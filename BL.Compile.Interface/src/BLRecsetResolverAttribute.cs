using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    /// <summary>
    /// RecSet Resolver is just used to resolve CPModel record -> recset, parentSetName->CPBlockType
    /// it has no relationship with real recset structure.
    /// 
    /// A record in disk file may has serveral recsets that all belong to the same parent-set but with 
    /// different set name.
    /// 
    /// So, we can not resolve a record but just a block instance.
    /// 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class BLRecsetResolverAttribute : VersioningAttribute
    {
        //used to resolve unmatched block from a CP binary file.
        //it is a special block, it is shared in all product families, all products
        public const string DEFAULT_RESOLVER =
			"DEFAULT_BLRECSET_RESOLVER_3432343222234098080123092139283017769803909";

        /// <summary>
        /// BlockName is also returned as Identifier. It stays empty when the two-argument
        /// constructor is used.
        /// </summary>
        public string BlockName
        {
            get { return _blockName; }
        }

        public bool IsCPRecordResolver
        {
            get { return _isCPRecordResolver; }
        }

        private string _blockName = string.Empty;
        private bool _isCPRecordResolver = true;

        /// <summary>
        /// This form leaves BlockName empty and IsCPRecordResolver at its default of true, so the
        /// Identifier is empty.
        /// </summary>
        public BLRecsetResolverAttribute(ProductFamily proF, string version)
            : base(version, proF)
        {
        }

        /// <summary>
        /// Both the block name and the record flag come from the caller. The name then becomes the
        /// Identifier.
        /// </summary>
        public BLRecsetResolverAttribute(string blockName, bool cpRecord, ProductFamily proF, string version)
            : this(proF, version)
        {
            _blockName = blockName;
            _isCPRecordResolver = cpRecord;
        }

        public override string Identifier
        {
            get { return _blockName; }
        }
    }
}
