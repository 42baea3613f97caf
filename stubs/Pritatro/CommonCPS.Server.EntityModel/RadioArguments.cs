// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: what a client hands in to make a radio of a
// chosen model, version and options, or to load a radio; only the members that the parts use.
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// The model, version and options chosen for a new radio.
    /// </summary>
    public class SelectMVOArguments
    {
        public ProductFamily CurrentProductFamily { get; set; }

        public string ProductIdentifier { get; set; }

        public string ModelNumber { get; set; }

        public string Version { get; set; }

        /// <summary>The chosen options, by their names in the option catalogue.</summary>
        public List<string> Options { get; set; }
    }

    /// <summary>
    /// A radio to load into a configuration, with the options it lacks and the application options it has.
    /// </summary>
    public class RadioWithMismatchOptions
    {
        public Radio Radio { get; set; }

        public Codeplug WorkingCodeplug { get; set; }

        public List<RadioFeatureSet> MismatchOptions { get; set; }

        public IList<string> AppOptions { get; set; }

        public KeyValuePair<Radio, Codeplug> EMRadio
        {
            get { return new KeyValuePair<Radio, Codeplug>(Radio, WorkingCodeplug); }
        }
    }
}
