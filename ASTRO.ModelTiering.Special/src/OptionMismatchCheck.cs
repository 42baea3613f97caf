using System.Collections.Generic;
using System.Linq;
using BL.Constructor.Interface;
using BL.Constructor.ModelTiering;
using BL.Constructor.ModelTiering.Engine;
using BL.Core.Interface;
using Pritatro.CommonCPS.CommonContract;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace ASTRO.ModelTiering.Special
{
    /// <summary>
    /// Compares the options a configuration uses with those a radio has bought. An option id is the option's
    /// number in the HOptions list.
    /// </summary>
    public class OptionMismatchCheck : IOptionMismatch
    {
        /// <summary>
        /// The product line whose HOptions number the options: ABCPlus, the one the ASTRO based lines (Converged)
        /// read.
        /// </summary>
        protected virtual PACType Pac
        {
            get { return PACType.ABCPlus; }
        }

        private List<string> OptionNames()
        {
            return Tiering.CreateEngine(Pac, null).ModelTieringHOptions.HOptions.Select(o => o.name).ToList();
        }

        /// <summary>
        /// The configuration's options that the radio lacks.
        /// </summary>
        public List<RadioFeatureSet> RadioOptionCheck(OptionMismatchCheckArg arg)
        {
            var names = OptionNames();
            var radioOptions = new HashSet<string>((arg.RadioPurchaseOptionCollection ?? new OptionsCollection()).Select(o => o.OptionID));
            return (arg.ConfigurationOptionList ?? new List<int>())
                .Where(id => id >= 0 && id < names.Count && !radioOptions.Contains(names[id]))
                .Select(id => new RadioFeatureSet { OptionID = names[id] }).ToList();
        }

        public List<string> GetMessageForMismatchedOptions(IBLDocument doc, List<ASTRO_OptionIDs> mismatchedOptionIds)
        {
            var names = OptionNames();
            return mismatchedOptionIds.Select(id => (int)id).Where(id => id >= 0 && id < names.Count)
                .Select(id => string.Format(System.Globalization.CultureInfo.InvariantCulture, "The configuration uses option {0}, which the radio does not have.", names[id]))
                .ToList();
        }

        /// <summary>
        /// The records need no minimum options of their own: no record is listed.
        /// </summary>
        public Dictionary<IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(IList<IRecord> records)
        {
            return new Dictionary<IRecord, OptionsCollection>();
        }

        public OptionsCollection GetOptionsCollection(ProductFamily productFamily, string serializedOptions)
        {
            var result = new OptionsCollection();
            if (!string.IsNullOrEmpty(serializedOptions))
            {
                result.AddRange((List<HOption>)Serializer.Deserialize_FromXMLZipString(serializedOptions, typeof(List<HOption>)));
            }

            return result;
        }

        /// <summary>
        /// Adds the mismatched options to the MVO's options.
        /// </summary>
        public void AddMismatchOptionsToMVOEntry(Configuration config, List<RadioFeatureSet> mismatchOptions, ProductFamily productFamily, MVOEntry mvoEntry_WiPCI)
        {
            if (mvoEntry_WiPCI.Options == null)
            {
                mvoEntry_WiPCI.Options = new List<HOption>();
            }

            foreach (RadioFeatureSet mismatch in mismatchOptions.Where(m => !mvoEntry_WiPCI.Options.Any(o => o.OptionID == m.OptionID)))
            {
                mvoEntry_WiPCI.Options.Add(new HOption { OptionID = mismatch.OptionID, OptionTag = mismatch.OptionID });
            }
        }

        /// <summary>
        /// The PCI options of the document's MVO.
        /// </summary>
        public HOption[] GetUsedPCIs(IBLDocument doc)
        {
            var engine = Tiering.CreateEngine(Pac, null);
            var used = new SelectMVO().GetMVOEntryFromBLDocument(doc).Options ?? new List<HOption>();
            return used.Where(o => engine.PCIFieldsAndUpdateCriteria.ContainsKey(o.OptionID)).ToArray();
        }

        /// <summary>
        /// The PCI options the catalogue defines.
        /// </summary>
        public HOption[] GetVisiblePCIs(IBLDocument doc)
        {
            return Tiering.CreateEngine(Pac, null).PCIFieldsAndUpdateCriteria.Keys.Select(k => new HOption { OptionID = k, OptionTag = k }).ToArray();
        }
    }
}
