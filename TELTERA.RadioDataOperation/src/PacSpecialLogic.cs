using System.Collections.Generic;
using System.Linq;

using BL.Operations.PacSpecialLogic.Service;

using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace TELTERA.RadioDataOperation
{
    /// <summary>
    /// The TELTERA rules of the operations on MVO entries, options and configurations.
    /// 
    /// For more information, please refer to IPacSpecialLogic
    /// </summary>
    public class PacSpecialLogic : IPacSpecialLogic
    {
        public string Name { get { return "PacSpecialLogic"; } }

        /// <summary>
        /// A TELTERA MVO entry names its product family and keeps no region or flash code
        /// </summary>
        public MVOEntry InitMvoEntry(SelectMVOArguments selectMVOArguments)
        {
            return new MVOEntry() { Productfamily = selectMVOArguments.CurrentProductFamily };
        }

        /// <summary>
        /// Each chosen option name becomes the HOption of that name
        /// </summary>
        public List<HOption> ConvertToHOption(List<string> options, ProductFamily productFamily)
        {
            if (options == null)
            {
                return new List<HOption>();
            }
            return options.Select(option => new HOption() { OptionID = option, OptionTag = option }).ToList();
        }

        /// <summary>
        /// Adds each application option the MVO entry does not have yet
        /// </summary>
        public void AppendAppOptionsToMVOEntry(MVOEntry mvoEntry, IList<string> appOptions)
        {
            if (mvoEntry == null || appOptions == null)
            {
                return;
            }
            if (mvoEntry.Options == null)
            {
                mvoEntry.Options = new List<HOption>();
            }
            foreach (string appOption in appOptions)
            {
                if (!mvoEntry.Options.Any(option => option.OptionID == appOption))
                {
                    mvoEntry.Options.Add(new HOption() { OptionID = appOption, OptionTag = appOption });
                }
            }
        }

        /// <summary>
        /// The FPS fields of a TELTERA radio are those of its codeplug version
        /// </summary>
        public BLVersion GetVersionForQueryFPSFields(KeyValuePair<Radio, Codeplug> emRadio)
        {
            return new BLVersion(emRadio.Value.CodeplugVersion);
        }

        public OptionsCollection GenerateOptionsCollection(List<HOption> optionList, ProductFamily productFamily)
        {
            OptionsCollection optionsCollection = new OptionsCollection();
            optionsCollection.AddRange(optionList);
            return optionsCollection;
        }

        /// <summary>
        /// The configuration keeps the codeplug version of the radio it was read from
        /// </summary>
        public void FillOriginalMVOInformationIntoConfig(Configuration config, KeyValuePair<Radio, Codeplug> emRadio)
        {
            if (config != null && emRadio.Value != null)
            {
                config.OrginalCPVersion = emRadio.Value.CodeplugVersion;
            }
        }

        /// <summary>
        /// TELTERA has no virtual preload fields
        /// </summary>
        public string GetVirtualPreloadField(string setType, string fieldName, IDictionary<string, string> preparedFields)
        {
            return null;
        }
    }
}
