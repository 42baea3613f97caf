using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    /// <summary>
    /// Relationship is for classification. 
    /// one parent set name is corresponding to one block type 
    /// and it may has only one child set name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class BLRelationshipClassifierAttribute : VersioningAttribute
    {
        private bool _isCPRecord = true;

        /// <summary>
        /// SetName and Identifier both expose the block name. With the two-argument constructor
        /// both are empty and IsCPRecord stays true.
        /// </summary>
        public string SetName
        {
            get { return _blockName; }
        }

        public bool IsCPRecord
        {
            get { return _isCPRecord; }
        }

        private string _blockName = string.Empty;

        public BLRelationshipClassifierAttribute(ProductFamily proF, string version)
            : base(version, proF)
        {
        }

        /// <summary>
        /// Passing false for isCPRecord is the only way to clear IsCPRecord.
        /// </summary>
        public BLRelationshipClassifierAttribute(string blockName, bool isCPRecord, ProductFamily proF, string version)
            : this(proF, version)
        {
            _blockName = blockName;
            _isCPRecord = isCPRecord;
        }

        public override string Identifier
        {
            get { return _blockName; }
        }
    }
}
