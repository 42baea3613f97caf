using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Metadata;
using BL.RFHooks;

namespace BL.Compile.Service
{
    /// <summary>
    /// this is the CP Identifier type delegate used for the radio function
    /// </summary>
    /// <history date="Aug-12-2013">
    /// 1.to support identifier fields for boolean value
    /// </history>
    internal delegate bool CheckMatchIdentifier(ICPRecord cpRec, string idName, FeatureSetMap fsm);
}
