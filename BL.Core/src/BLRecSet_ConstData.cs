using BL.Core.Interface;
using Pritatro.Common.CustomException;
using Pritatro.Common.Utilities;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonUtility;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLRecSet_ConstData
    {
        [DataMember] // Internal field IsWeakTypeTable member data contract 
        internal bool IsWeakTypeTable;
        [DataMember] // Internal field WeakTypeFieldName member data contract 
        internal string WeakTypeFieldName = string.Empty;
        [DataMember] // Internal field fixedTypeTableFieldName member data contract 
        internal string fixedTypeTableFieldName = string.Empty;
        [DataMember] // Internal field isPerFixedTypeTable member data contract 
        internal bool isPerFixedTypeTable;
        [DataMember] // Internal field minNum member data contract 
        internal int minNum;
        [DataMember] // Internal field maxNum member data contract 
        internal int maxNum;
        [DataMember] // Internal field shareRecNumSetLst member data contract 
        internal List<string> shareRecNumSetLst;
        [DataMember]
        internal int defaultNum;
        [DataMember]
        internal bool alwaysInVisible;
        [DataMember]
        internal bool isMandatory;
        [DataMember]
        internal bool isShareableSet;
        [DataMember]
        internal bool ignoreMinNumValidation;
        [DataMember]  // Internal field _WeakTypePool member data contract 
        internal bool _WeakTypePool; // Is Weak Type table
        [DataMember]
        internal BL.Core.Interface.SetType _RecSetType; // Set Type
        [DataMember]
        internal Pritatro.CommonCPS.Server.CommonDBConstants.NatureType _RecSetNatureType; // Nature Type
        [DataMember]  
        internal int maxPoolNum = 3000; // Max Number of a recordset
        [DataMember]
        internal bool _IsEmWeakTypePool;
    }
}
