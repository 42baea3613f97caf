using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.Interface;
using BL.RadioDataHandler.Interface.DataContract;

namespace BL.Operations
{
    /// <summary>
    /// Interface for Radio operations
    /// </summary>
    public interface IRadioData_Operations
    {
        /// <summary>
        /// Used to construct a document by the configuration from server with the following sample fields, to avoid duplicate functions
        /// </summary>
        /// <param name="config">The configuration</param>
        /// <param name="productFamily">The product famliy</param>
        /// <returns></returns>
        SyncData GetSyncDataOfConfiguration(Configuration config, ProductFamily productFamily);

        /// <summary>
        /// To construct a complete document by the configuration's address and based on the selected radio's
        /// </summary>
        /// <param name="config">The configuration from server</param>
        /// <param name="EMRadio">The selected radio</param>
        /// <returns>A construted doc</returns>
        IBLDocument GetFullFilledDocument(Configuration config, KeyValuePair<Radio, Codeplug> EMRadio);

        /// <summary>
        /// To generate a EM radio like a source radio
        /// </summary>
        /// <param name="selectEmRadio">A selected EM radio</param>
        /// <returns>Another EM radio</returns>
        KeyValuePair<Radio, Codeplug> GenerateNewEMRadioByAnotherRadio(KeyValuePair<Radio, Codeplug> selectEmRadio);

        /// <summary>
        /// To generate a default EM radio by MVO and Pac type information
        /// </summary>
        /// <param name="selectMVOArguments">MVO information</param>
        /// <param name="productFamily">Pac type information</param>
        /// <returns>A default EM radio object</returns>
        KeyValuePair<Radio, Codeplug> GenerateDefaultEMRadioByMVO(SelectMVOArguments selectMVOArguments, ProductFamily productFamily);

        /// <summary>
        /// To construct a full document based on the configuration and a radio
        /// </summary>
        /// <param name="config">The configuration</param>
        /// <param name="radioToLoad">The selected radio</param>
        /// <returns>A complete radio</returns>
        IBLDocument GetFullDocument_FromDBNodeAndRadio(Configuration config, RadioWithMismatchOptions radioToLoad);

        /// <summary>
        /// Copy  EMRadio into a document (openRadio) without disrupt the configuration part(which is saved in the openRadio)
        /// </summary>
        /// <param name="docOfConfig">The OpenRadio which only has config</param>
        /// <param name="emRadio">The source EM radio</param>
        /// <returns>The Return  OpenRadio</returns>
        IBLDocument CopyRadioDataIntoDocument(IBLDocument docOfConfig, KeyValuePair<Radio, Codeplug> emRadio);

        /// <summary>
        /// Convert the given BlDocument(usually is OpenRadio) into a EMRadio instance
        /// </summary>
        /// <param name="doc">The given doc</param>
        /// <param name="EMRadioOnServer">EMradio on serve</param>
        /// <returns>The EMRadio</returns>
        KeyValuePair<Radio, Codeplug> BLDocumentToEMRadio(IBLDocument doc, KeyValuePair<Radio, Codeplug>? EMRadioOnServer);
        
        /// <summary>
        /// Convert the given BlDocument(usually is OpenRadio) into a EMRadio instance
        /// </summary>
        /// <param name="doc">The given doc</param>
        /// <returns>The EMRadio</returns>
        KeyValuePair<Radio, Codeplug> BLDocumentToEMRadio(IBLDocument doc);

        /// <summary>
        /// Convert the selectEmRadio into  a BLDocument(Openradio)
        /// </summary>
        /// <param name="selectEmRadio">The source EM radio</param>
        /// <returns>The Return OpenRadio</returns>
        IBLDocument EMRadioToBLDocument(KeyValuePair<Radio, Codeplug> selectEmRadio, ProductFamily productFamily);

        /// <summary>
        /// Generate a radiofeatureset BLNodeRecSet with radio.xml default data
        /// </summary>
        /// <param name="pacType">Pac type information</param>
        /// <returns></returns>
        IBLDocument GenerateDefaultRadioBLNodeRecSet(PACType pacType);

        /// <summary>
        /// Construct a doc by an EM radio with specified app licenses
        /// </summary>
        /// <param name="emRadio">The given EM radio</param>
        /// <param name="_productFamily">Product family</param>
        /// <param name="appOptions">license options</param>
        /// <returns>A BLL doc</returns>
        IBLDocument GetDocumentForOnlyRadioNode(KeyValuePair<Radio, Codeplug> emRadio, ProductFamily _productFamily, IList<string> appOptions = null);

        /// <summary>
        /// Get MVO Entry From the radio
        /// </summary>
        /// <param name="EMRadio">The selected Radio</param>
        /// <returns>The MVO parameters instance</returns>
        MVOArgs GetMVOEntryFromRadio(KeyValuePair<Radio, Codeplug> EMRadio);

        /// <summary>
        /// find and check PCI fields, if exist within the firmware, compare and update the options
        /// </summary>
        /// <param name="radio">The radio instance</param>
        /// <param name="codeplug">The codeplug instance</param>
        /// <param name="doc">The doc instance</param>
        /// <returns>check the value of params</returns>
        bool FindAndcheckPCIFieldValue(Radio radio, Codeplug codeplug, IBLDocument doc);

        /// <summary>
        /// Load a EM radio into the document, and with the given application licenses
        /// </summary>
        /// <param name="doc">The specified doc instance</param>
        /// <param name="emRadio">The given EM radio</param>
        /// <param name="appOptions">Application licenses IDs list</param>
        void LoadRadioIntoDocument(IBLDocument doc, KeyValuePair<Radio, Codeplug> emRadio, IList<string> appOptions);

        /// <summary>
        /// Load a EM radio into the document
        /// </summary>
        /// <param name="docOfConfig">The specified doc instance</param>
        /// <param name="emRadio">The given EM radio</param>
        /// <param name="appOptions">Application licenses IDs list</param>
        void LoadRadioIntoDocForConstruct(IBLDocument docOfConfig, KeyValuePair<Radio, Codeplug> emRadio, IList<string> appOptions);

        /// <summary>
        /// Append default RadioRecord to Configuration (called by constructor)
        /// </summary>
        /// <param name="Doc_C">The specified doc</param>
        /// <param name="mvoArgs">MVO information</param>
        void AppendDefaultRadioRecord2Configuration(IBLDocument Doc_C, MVOArgs mvoArgs);

        /// <summary>
        /// Upgrade CP Version under the given folder
        /// </summary>
        /// <param name="inputOfUpgradeVersion">The specified input</param>
        /// <returns>The upragded result.</returns>
        Pritatro.CommonCPS.Server.GenericModel.ResultOfUpgradeCPVersion UpgradeCPVersion(Pritatro.CommonCPS.Server.GenericModel.InputOfUpgradeCPVersion inputOfUpgradeVersion);
    }
}
