// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the model/version/options entry that selects
// a radio's tiering, and the stored configuration; only the members that the parts use.
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Model, version and options of a radio.
    /// </summary>
    [Serializable]
    public partial class MVOEntry
    {
        public ProductFamily Productfamily { get; set; }

        public BLVersion Version { get; set; }

        public string ModelNumber { get; set; }

        public RegionName Region { get; set; }

        public List<HOption> Options { get; set; }

        /// <summary>The flash size of the radio, where the model names one.</summary>
        public string FlashSize { get; set; }
    }

    /// <summary>
    /// An MVO entry that also carries a flash code.
    /// </summary>
    [Serializable]
    public class ASTROMVOEntry : MVOEntry
    {
        public string FlashCode { get; set; }
    }

    /// <summary>
    /// What the DB keeps beside a record: the options it needs at least.
    /// </summary>
    [Serializable]
    public class RSExtentions
    {
        public OptionsCollection MinimumOptions { get; set; }
    }

    /// <summary>
    /// A stored configuration: its DBNode tree and the version and options it was made with.
    /// </summary>
    [Serializable]
    public partial class Configuration
    {
        public DBNode DBNode { get; set; }

        public string OrginalCPVersion { get; set; }

        /// <summary>The options it was made with, as Serializer's zipped XML of a List&lt;HOption&gt;.</summary>
        public string Original_OptionsWithPCI { get; set; }

        public ConfigurationExtention ConfigurationExt { get; set; }
    }

    /// <summary>
    /// A stored configuration that keeps the model number it was made for.
    /// </summary>
    [Serializable]
    public class APXConfiguration : Configuration
    {
        public string OriginalModelNumber { get; set; }

        /// <summary>The PCIs the configuration uses.</summary>
        public OptionsCollection UsedPCIs { get; set; }
    }

    /// <summary>
    /// The stored configurations of the Denali, TELTERA and matrix lines (a .dbn file holds one, by its class name).
    /// </summary>
    [Serializable]
    public class DenaliConfiguration : Configuration
    {
    }

    [Serializable]
    public class TELTERAConfiguration : Configuration
    {
    }

    [Serializable]
    public class MatrixConfiguration : Configuration
    {
    }
}
