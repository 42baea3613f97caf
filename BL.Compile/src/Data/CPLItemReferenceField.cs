using System;
using System.Xml.Serialization;
using System.Runtime;
using BL.Compile.Data.Serialization;

namespace BL.Compile.Data
{
    /// <summary>
    /// Field information per field per block parameters in BLDB, to be associated with CommonDBConstants--BlockLayoutRelationshipType and BinaryLayout
    /// </summary>
    [System.Serializable]
    public class CPLItemReferenceField : CPLReferenceField
    {
    }
}
