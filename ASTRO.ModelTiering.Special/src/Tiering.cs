using System.Collections.Generic;
using BL.Constructor.ModelTiering.Engine;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace ASTRO.ModelTiering.Special
{
    /// <summary>
    /// The tiering engine of a product line for one model, version and option set.
    /// </summary>
    internal static class Tiering
    {
        /// <summary>
        /// The option dictionary the expressions read: the model number and the MVO's options, upper-cased, set.
        /// </summary>
        internal static Dictionary<string, bool> BuildOptions(MVOEntry mvo)
        {
            var options = new Dictionary<string, bool>();
            if (mvo == null)
            {
                return options;
            }

            if (!string.IsNullOrEmpty(mvo.ModelNumber))
            {
                options[mvo.ModelNumber.ToUpperInvariant()] = true;
            }

            if (mvo.Options != null)
            {
                foreach (HOption option in mvo.Options)
                {
                    options[option.OptionID.ToUpperInvariant()] = true;
                }
            }

            return options;
        }

        internal static CModelTieringEngine CreateEngine(PACType pac, MVOEntry mvo)
        {
            return CreateEngine(pac, BuildOptions(mvo), mvo == null || mvo.Version == null ? string.Empty : mvo.Version.ToString());
        }

        internal static CModelTieringEngine CreateEngine(PACType pac, Dictionary<string, bool> options, string version)
        {
            return new CModelTieringEngine(pac, true, options, version);
        }
    }
}
