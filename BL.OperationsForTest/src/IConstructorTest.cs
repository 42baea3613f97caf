using System.Collections.Generic;
using BL.Core.Interface;
using BL.RadioDataHandler.Interface.DataContract;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.OperationsForTest
{
    /// <summary>
    /// What the test tool asks of the constructor: documents of one set or with the most records, the MVO choices, the data model's structure
    /// </summary>
    public interface IConstructorTest
    {
        IBLDocument ApplyMVO2Configuration(IBLDocument doc, MVOEntry mvoEntry);

        IBLDocument CreateMaxConfiguration(ProductFamily productFamily, MVOEntry mvoEntry);

        List<HOption> GetAvailableOptions(ProductFamily productFamily, BLVersion version, string modelNumber, RegionName region);

        /// <summary>
        /// A document that holds the structure of one top set
        /// </summary>
        IBLDocument GetBusinessModelOfConfigurationSet(PACType pacType, string setName);

        /// <summary>
        /// The full path of each set of the data model, by set name; a copy the caller may change
        /// </summary>
        IDictionary<string, string> GetSetFulStructure(PACType pacType);

        IList<ConsMethodInfo> RetrievePerSetDepMethodInfo(PACType pacType, string setName);

        IList<string> RetrieveSplitLogicData(PACType pacType, string setName);

        IBLDocument GetBlankBusinessModel(ProductFamily productFamily);

        void AppendDefaultRadioRecord2Configuration(IBLDocument doc, MVOArgs mvoArgs);
    }
}
