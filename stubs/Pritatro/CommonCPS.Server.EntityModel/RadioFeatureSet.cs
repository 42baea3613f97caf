// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the options on which a radio and a
// configuration disagree.
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class RadioFeatureSet
    {
    }
}
