using System.Collections.Generic;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Operations.PacSpecialLogic.Service
{
    /// <summary>
    /// The product line's own rules of the operations on MVO entries, options and configurations; each PAC's plug-in
    /// implements it and RFHandlerFactory hands it out as the "PacSpecialLogic" handler.
    /// </summary>
    public interface IPacSpecialLogic : IRFHandler
    {
        /// <summary>
        /// A new MVO entry of the chosen product family, with what the product line keeps beside model and version.
        /// </summary>
        MVOEntry InitMvoEntry(SelectMVOArguments selectMVOArguments);

        /// <summary>
        /// The chosen options, by name, as the HOptions of an MVO entry.
        /// </summary>
        List<HOption> ConvertToHOption(List<string> options, ProductFamily productFamily);

        /// <summary>
        /// Adds the application options the radio has to its MVO entry.
        /// </summary>
        void AppendAppOptionsToMVOEntry(MVOEntry mvoEntry, IList<string> appOptions);

        /// <summary>
        /// The version under which the radio's FPS/PCI field names are looked up.
        /// </summary>
        BLVersion GetVersionForQueryFPSFields(KeyValuePair<Radio, Codeplug> emRadio);

        /// <summary>
        /// The available options as the options collection a client chooses from.
        /// </summary>
        OptionsCollection GenerateOptionsCollection(List<HOption> optionList, ProductFamily productFamily);

        /// <summary>
        /// Keeps in the configuration the version (and model) of the radio it was read from.
        /// </summary>
        void FillOriginalMVOInformationIntoConfig(Configuration config, KeyValuePair<Radio, Codeplug> emRadio);

        /// <summary>
        /// The preload value of a virtual field, made from the fields already prepared; null when there is none.
        /// </summary>
        string GetVirtualPreloadField(string setType, string fieldName, IDictionary<string, string> preparedFields);
    }
}
