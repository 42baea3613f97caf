/*
 * Holds the inputs to IMVOHanlder.RadioOptionCheck: the radio's purchase options, the
 * configuration's option IDs as integers, the codeplug version, the model number and the product
 * family.
 */
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Constructor.Interface
{
    public class OptionMismatchCheckArg
    {
        public OptionsCollection RadioPurchaseOptionCollection { get; set; }
        public List<int> ConfigurationOptionList { get; set; }
        public string CodeplugVersion { get; set; }
        public string ModelNumber { get; set; }
        public ProductFamily ProductFamily { get; set; }
    }
}
