// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the options on which a radio and a
// configuration disagree.
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// One option that the configuration uses and the radio has not bought.
    /// </summary>
    public class RadioFeatureSet
    {
        /// <summary>The option's name in the product's HOptions.</summary>
        public string OptionID { get; set; }
    }
}
