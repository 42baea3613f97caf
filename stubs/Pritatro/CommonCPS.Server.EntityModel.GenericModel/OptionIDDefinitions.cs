// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the option ids of the ASTRO and PCR lines,
// each its line's option enum over the option's number; only the members that the parts use.
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    [System.Serializable]
    public class ASTRO_OptionIDDefinition : OptionIDDefinition
    {
        public ASTRO_OptionIDs OptionID
        {
            get { return (ASTRO_OptionIDs)OptionInt; }
            set { OptionInt = (int)value; }
        }
    }

    [System.Serializable]
    public class PCR_OptionIDDefinition : OptionIDDefinition
    {
        public PCR_OptionIDs OptionID
        {
            get { return (PCR_OptionIDs)OptionInt; }
            set { OptionInt = (int)value; }
        }
    }
}
