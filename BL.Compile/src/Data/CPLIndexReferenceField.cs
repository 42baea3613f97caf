using System.Xml.Serialization;
using BL.Compile.Data.Serialization;
using System;

namespace BL.Compile.Data
{
    /// <summary>
    /// Field information per field per block parameters in BLDB, to be associated with CommonDBConstants--BlockLayoutRelationshipType and BinaryLayout
    /// </summary>
    [System.Serializable]
    public class CPLIndexReferenceField : CPLReferenceField
    {
        #region Constructors

        public CPLIndexReferenceField()
        {
        }

        #endregion Constructors
    }
}
