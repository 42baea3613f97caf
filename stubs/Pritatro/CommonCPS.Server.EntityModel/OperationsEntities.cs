// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: what BL.Operations reads of the radio and
// codeplug rows, of the ASTRO and matrix radios, and of an MVO entry; only the members that the parts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public partial class Radio
    {
        /// <summary>ProductFamily bits of the radio.</summary>
        public long? ProductFamily { get; set; }
    }

    public partial class Codeplug
    {
        /// <summary>The codeplug carries a password of its own radio.</summary>
        public bool PasswordPerDevice { get; set; }
    }

    /// <summary>
    /// An ASTRO radio: the password it is read with.
    /// </summary>
    public class APXRadio : Radio
    {
        public string ReadPassword { get; set; }

        public string ForeignIP { get; set; }
    }

    /// <summary>
    /// An ASTRO codeplug: the PCIs its configuration uses.
    /// </summary>
    public class APXCodeplug : Codeplug
    {
        public OptionsCollection ConfiguraitonUsedPCIs { get; set; }

        /// <summary>The security fields and the device info fields, each an XML document.</summary>
        public string ExtendedFields { get; set; }

        public string DeviceInfoFields { get; set; }
    }

    /// <summary>
    /// The codeplug of a matrix radio.
    /// </summary>
    public class MatrixCodeplug : Codeplug
    {
        /// <summary>The security fields and the device info fields, each an XML document.</summary>
        public string ExtendedFields { get; set; }

        public string DeviceInfoFields { get; set; }
    }

    public partial class MVOEntry : ICloneable
    {
        public string ProductIdentifier { get; set; }

        /// <summary>
        /// A copy with its own option list.
        /// </summary>
        public object Clone()
        {
            MVOEntry copy = (MVOEntry)MemberwiseClone();
            copy.Options = Options == null ? null : Options.Select(o => new HOption { OptionID = o.OptionID, OptionTag = o.OptionTag }).ToList();
            return copy;
        }

        /// <summary>
        /// Same family, model, version, region and the same options (in any order).
        /// </summary>
        public static bool IsEqual(MVOEntry left, MVOEntry right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (left == null || right == null)
            {
                return false;
            }
            return left.Productfamily == right.Productfamily && left.ModelNumber == right.ModelNumber && left.Version == right.Version
                && left.Region == right.Region && OptionIds(left).SetEquals(OptionIds(right));
        }

        private static HashSet<string> OptionIds(MVOEntry mvo)
        {
            return new HashSet<string>(mvo.Options == null ? Enumerable.Empty<string>() : mvo.Options.Select(o => o.OptionID));
        }
    }
}
