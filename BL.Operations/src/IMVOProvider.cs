using System.Collections.Generic;
using System;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.RadioDataHandler.Interface.DataContract;
using Pritatro.Common.Communication.CommonUtil;

namespace BL.Operations
{
    /// <summary>
    /// Interface for MVO Provider
    /// </summary>
    public interface IMVOProvider
    {
        /// <summary>
        /// Gets the lastest MVO versions on server for application display
        /// </summary>
        /// <param name="productFamily"> ProductFamily </param>
        /// <returns></returns>
        IList<Pritatro.CommonCPS.Server.EntityModel.BLVersion> GetSupportedVersions(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily);

        /// <summary>
        /// Gets the lastest MVO versions on server
        /// </summary>
        /// <param name="productFamily"> ProductFamily </param>
        /// <param name="modelNumber">The model number</param>
        /// <returns>True or False</returns>
        bool IsFreon(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily, string modelNumber);

        /// <summary>
        /// Gets the lastest MVO version list on server from MVO mapping Xml 
        /// </summary>
        /// <returns></returns>
        Dictionary<Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily, IList<Version>> GetProductFamilyVersionsMap();

        /// <summary>
        /// Get product identifier list in MVO mapping Xml File according to the product family.
        /// </summary>
        /// <returns></returns>
        IList<string> GetProductIdentifierList(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily, Pritatro.CommonCPS.Server.EntityModel.BLVersion version, Pritatro.CommonCPS.Server.CommonDBConstants.RegionName region);

        /// <summary>
        /// Get model number list in MVO mapping Xml File according to the product family, version and productIdentifier.
        /// </summary>
        /// <param name="productFamily"> ProductFamily </param>
        /// <param name="version"> product version </param>
        /// <param name="productIdentifier"> product Identifier </param>
        /// <param name="region"> Region </param>
        /// <returns> model number list </returns>
        IList<string> GetModelNumberList(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily, Pritatro.CommonCPS.Server.EntityModel.BLVersion version, string productIdentifier, Pritatro.CommonCPS.Server.CommonDBConstants.RegionName region);

        /// <summary>
        /// Get available option list for model number
        /// </summary>
        /// <param name="mvoEntry">MVO Entry</param>
        /// <returns></returns>
        OptionsCollection GetAvailableOptionsCollection(Pritatro.CommonCPS.Server.EntityModel.MVOEntry mvoEntry);

        /// <summary>
        /// Get available option list for model number
        /// </summary>
        /// <param name="productFamily"> ProductFamily </param>
        /// <param name="version">Product Version</param>
        /// <param name="modelNumber">Model Number</param>
        /// <returns>Available OptionsCollection</returns>
        OptionsCollection GetAvailableOptionsCollection(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily, Pritatro.CommonCPS.Server.EntityModel.BLVersion version, string modelNumber, RegionName region, DeviceInfo devInfo);

        /// <summary>
        /// Get option list for model number
        /// </summary>
        /// <param name="productFamily"> ProductFamily </param>
        /// <param name="serializedOptions">Serialized Options</param>
        /// <returns>Available OptionsCollection</returns>
        OptionsCollection GetOptionsCollection(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily, string serializedOptions);

        /// <summary>
        /// Evalutation minimum option per record 
        /// </summary>
        /// <param name="pacType">product pac type</param>
        /// <param name="changedLog">The doc changed log</param>
        /// <returns>Minimum OptionsCollection</returns>
        Dictionary<IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(Pritatro.CommonCPS.Server.CommonDBConstants.PACType pacType, DocChangedLog changedLog);

        /// <summary>
        /// Evalutation minimum option per record 
        /// </summary>
        /// <param name="curPac">cur pac</param>
        /// <param name="topRecords">records</param>
        /// <returns>Minimum OptionsCollection</returns>
        Dictionary<IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(PACType curPac, IList<IRecord> topRecords);

        /// <summary>
        /// Get a collection of mismatched record meassages according to the ids of mismatched options.
        /// </summary>
        /// <returns>A collection of mismatched record meassages</returns>
        List<string> GetMessageForMismatchedOptions(IBLDocument doc, List<Pritatro.CommonCPS.Server.CommonDBConstants.ASTRO_OptionIDs> mismatchedOptionIds);

        /// <summary>
        /// Get some infomation(include optionIds) from the doc and coming from MVO entry.
        /// </summary>
        /// <param name="doc">the specified blldocument</param>
        /// <returns>the mvoentry from the document</returns>
        MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc);

        /// <summary>
        /// Get Fields name from MVOentry or MTFData
        /// </summary>
        /// <param name="pacType">the specified pactype</param>
        /// <param name="mvoEntry">the specified mvoentry</param>
        /// <returns>Fields Name</returns>
        List<string> GetFPSFieldsName(PACType pacType, MVOEntry mvoEntry, Pritatro.CommonCPS.Server.EntityModel.BLVersion Version);

        /// <summary>
        /// Get options by fpsFieldsValue
        /// </summary>
        /// <param name="pacType">the specified pactype</param>
        /// <param name="mvoEntry">the specified mvoentry</param>
        /// <param name="fpsFieldsValue">the specified fpsFieldsValue</param>
        /// <returns>Hoptions</returns>
        List<HOption> GetFPSEnabledOptions(PACType pacType, MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue);

        /// <summary>
        /// Convert PCI Fields to Options self collection by mvoentry
        /// </summary>
        /// <param name="pacType">the specified pactype like PAC_GT</param>
        /// <param name="mvoEntry">the specified mvoentry from codeplug</param>
        /// <param name="Fields_OfOptions">the specified Field values from virtualRadio</param>
        /// <returns>mvoentry</returns>
        MVOEntry ConvertPCIFieldsToOptions(PACType pacType, MVOEntry mvoEntry, Dictionary<string, string> Fields_OfOptions);

        /// <summary>
        /// NEW, Apply MVO based on the specifed options, and also new codeplug can be from codeplug template, customer program file or PCR program file or BackUp record.
        /// </summary>
        /// <param name="doc">The bldocument</param>
        /// <param name="mvoArgs">The MVO's args: new options and other conditional info about mvo.</param>
        /// <param name="actionType">define the action after apply MVO</param>
        /// <returns>New bldocument</returns>
        IBLDocument ApplyMVO(IBLDocument doc, MVOArgs mvoArgs, BL.Constructor.Interface.ActionTypes actionType = BL.Constructor.Interface.ActionTypes.OnNewDoc);


        /// <summary>
        /// NEW, Apply MVO based on the specifed options, and also new codeplug can be from codeplug template, customer program file or PCR program file or BackUp record.
        /// </summary>
        /// <param name="doc">The bldocument</param>
        /// <param name="mvoArgs">The MVO's args: new options and other conditional info about mvo.</param>
        /// <param name="actionType">define the action after apply MVO</param>
        /// <returns>New bldocument</returns>
        IBLDocument ApplyMVOWithoutInEditMode(IBLDocument doc, MVOArgs mvoArgs, BL.Constructor.Interface.ActionTypes actionType = BL.Constructor.Interface.ActionTypes.OnNewDoc);

        /// <summary>
        /// set PCI virtualRadio Fields value from PCI by options
        /// </summary>
        /// <param name="Fields_OfOptions">the PCI Fieds</param>
        /// <param name="DocResult">the destination blldoc</param>
        void SetVirtualRadioOptionsFields_PCI(Dictionary<string, string> Fields_OfOptions, IBLDocument DocResult);

        /// <summary>
        /// GetPCIFieldsByFirmware
        /// </summary>
        /// <param name="doc">doc</param>
        /// <param name="mvo">mvo</param>
        /// <param name="firmwareVersion">firmwareVersion</param>
        /// <returns></returns>
        List<KeyValuePair<string, bool>> GetPCIFieldsByFirmware(IBLDocument doc, MVOEntry mvo, string firmwareVersion);

        /// <summary>
        /// Get the option view fields name
        /// </summary>
        /// <param name="modelNumber">modelNumber</param>
        /// <param name="flashCode">flashCode</param>
        /// <returns>fileds name</returns>
        Dictionary<string, string> GetOptionsFieldName(string modelNumber, string flashCode);

        /// <summary>
        /// Set Application Licenses
        /// </summary>
        /// <param name="appLicensesID">application Licenses</param>
        void SetApplicationLicenses(IList<string> appLicensesID);

        /// <summary>
        /// Get the mtf data based on the fpsfieldsName
        /// </summary>
        /// <param name="fieldsName">The fields name</param>
        /// <param name="mvoEntry">The mvo entry</param>
        /// <returns>the mtfdata</returns>
        Dictionary<string, BL.Constructor.Interface.MTFData> GetMTFData(Dictionary<string, string> fieldsName, MVOEntry mvoEntry);

        /// <summary>
        /// Check options mismatch, and get the compatible option bit sets from different regulation.
        /// </summary>
        /// <param name="doc">the specified document.</param>
        /// <returns>the compatible option bit sets for different regulation.</returns>
        List<int> GetConfigurationOptions(IBLDocument doc);

        /// <summary>
        /// Get Configuration options from the specified document.
        /// </summary>
        /// <param name="doc">The blldocument</param>
        /// <returns>the option ids</returns>
        List<int> CalculateConfigurationOptions(IBLDocument doc);

        /// <summary>
        /// check mismatch of option
        /// </summary>
        /// <param name="arg">arg</param>
        /// <param name="pacType">pacType</param>
        /// <returns>IDDocResult</returns>
        List<RadioFeatureSet> CaculateMismatch(BL.Constructor.Interface.OptionMismatchCheckArg arg, PACType pacType);
    }
}
