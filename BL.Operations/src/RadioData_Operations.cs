/*
 * Converts radios held as entity-model (Radio, Codeplug) pairs into BL documents and back, through
 * one shared instance. Most paths map the radio's product family to a PAC type, then use the
 * per-PAC radio data transporter and special-logic objects. Loading a radio derives an MVO entry
 * from it in two retrieval passes, builds or opens a document, and copies the radio data in while
 * the document is in construct mode. It is then returned in edit mode, marked clean. Failures
 * inside most public methods are rethrown as a common exception with an operation-specific error
 * code, after disposing any document the method created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using BL.Core.Interface.Basic;
using BL.Constructor.Interface.ExportSpecificationFile;
using BL.Constructor.Interface;
using BL.Compile.Interface;
using BL.Constructor.Service;
using BL.RadioDataHandler.Interface;
using BL.RadioDataHandler.Interface.DataContract;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.RadioDataOperation;
using BL.Utility;
using BL.Operations.Utility;
using Pritatro.CommonCPS.Server.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.Common.CustomException;
using BL.Operations.PacSpecialLogic.Service;
using Pritatro.Common.Utility;
using ASTRO.RadioFeatures.Utility;
using BL.Constructor.ModelTiering.Factory;
using BL.Core.Service;

namespace BL.Operations
{
    public class RadioData_Operations : IRadioData_Operations
    {
        /// <summary>
        /// Created eagerly with the type. The private constructor below keeps this the only
        /// instance, reached through SingleInstance.
        /// </summary>
        private static IRadioData_Operations _SingleInstance = new RadioData_Operations();
        private RadioData_Operations()
        {
        }
        public static IRadioData_Operations SingleInstance
        {
            get
            {
                return _SingleInstance;
            }
        }

        #region Methodes based on EMLogical radio
 
        public KeyValuePair<Radio, Codeplug> GenerateNewEMRadioByAnotherRadio(KeyValuePair<Radio, Codeplug> selectEmRadio)
        {
            // The radio must carry a product family, since reading Value of an empty nullable
            // throws. The transporter for that family's PAC type builds the new pair from the
            // selected one.
            IRadioDataTransporter radioConverter = RadioDataTransporter.CreateInstance(((ProductFamily)selectEmRadio.Key.ProductFamily.Value).Convert());
            return radioConverter.GenerateNewEMRadioByAnotherRadio(selectEmRadio);
        }

        /// <summary>
        /// Builds a default full document in edit mode for the MVO, then converts it through the
        /// transporter into an entity-model pair.
        /// </summary>
        private KeyValuePair<Radio, Codeplug> _GenerateDefaultEMRadioByMVO(MVOEntry mvoEntry, ProductFamily productFamily)
        {
            IBLDocument sourceOfRadio = CreateDefaultFullDocument(productFamily, mvoEntry);

            return BLDocumentToEMRadio(sourceOfRadio);
        }

        public KeyValuePair<Radio, Codeplug> GenerateDefaultEMRadioByMVO(SelectMVOArguments selectMVOArguments, Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily)
        {
            try
            {
                // The entry is built from the arguments' CurrentProductFamily. Its family is then
                // set to the passed one before the default document is made.
                MVOEntry mvoEntry = ConvertToMVOEntry(selectMVOArguments);
                mvoEntry.Productfamily = productFamily;
                return _GenerateDefaultEMRadioByMVO(mvoEntry, productFamily);
            }
            catch (Exception e)
            {
                // Any failure in conversion or generation surfaces as
                // ErrorInGenerateConfigurationOfPAC, with the original exception passed along.
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInGenerateConfigurationOfPAC, e);
            }
        }



        public static MVOEntry ConvertToMVOEntry(SelectMVOArguments selectMVOArguments)
        {
            PACType productFamily = selectMVOArguments.CurrentProductFamily.Convert();
            // The PAC-specific logic is looked up from the PAC type of CurrentProductFamily. It
            // creates the entry and converts the argument options into the entry's option form.
            // Identifier, model number and version are then copied straight from the arguments.
            MVOEntry mvo = PacSpecialLogicFactory.GetPacSpecialLogic(productFamily).InitMvoEntry(selectMVOArguments);
            mvo.Options = PacSpecialLogicFactory.GetPacSpecialLogic(productFamily).ConvertToHOption(selectMVOArguments.Options, selectMVOArguments.CurrentProductFamily);
            mvo.ProductIdentifier = selectMVOArguments.ProductIdentifier;
            mvo.ModelNumber = selectMVOArguments.ModelNumber;
            mvo.Version = new BLVersion(selectMVOArguments.Version);

            return mvo;
        }

        #region Radio could not be processed by other client (for check as mirror to codeplug back from pending)
        /// <summary>
        /// Convert EMRadio to BLConfigurationDocument,singleton instance
        /// </summary>
        /// <param name="selectEmRadio"></param>
        /// <returns></returns>
        public IBLDocument EMRadioToBLDocument(KeyValuePair<Radio, Codeplug> selectEmRadio, ProductFamily productFamily)
        {
            // Declared outside the try so the catch can dispose a document that was created before
            // a later step failed.
            IBLDocument blDocument = null;
            try
            {
                // The MVO derived from the radio selects the default configuration. The radio is
                // then loaded into it with no app options.
                MVOArgs mvoArgs = GetMVOEntryFromRadio(selectEmRadio);
                blDocument = BLOperationInternalUtilitiy.CreateDefaultConfiguration(productFamily, mvoArgs.MvoEntry);
                LoadRadioIntoDocument(blDocument, selectEmRadio, null);

                return blDocument;
            }
            catch (Exception e)
            {
                if (blDocument != null)
                {
                    blDocument.Dispose();
                    blDocument = null;
                }
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInLoadRadioIntoDocument, e);
            }
        }
        #endregion
        /// <summary>
        /// Convert BLDocument to emRadio
        /// </summary>
        /// <param name="docWithConfigAndRadio"></param>
        /// <returns></returns>
        public KeyValuePair<Radio, Codeplug> BLDocumentToEMRadio(IBLDocument docWithConfigAndRadio)
        {
            // Passing null means no server copy of the radio is given to the transporter.
            return this.BLDocumentToEMRadio(docWithConfigAndRadio, null);
        }
        /// <summary>
        /// Convert BLDocument to emRadio
        /// </summary>
        /// <param name="docWithConfigAndRadio"></param>
        /// <param name="EMRadioOnServer"></param>
        /// <returns></returns>
        public KeyValuePair<Radio, Codeplug> BLDocumentToEMRadio(IBLDocument docWithConfigAndRadio, KeyValuePair<Radio, Codeplug>? EMRadioOnServer)
        {
            try
            {
                // The transporter is chosen from the document's product line, not from a radio.
                IRadioDataTransporter radioConverter = RadioDataTransporter.CreateInstance(docWithConfigAndRadio.ProductLine.Convert());
                return radioConverter.BLDocument2EntityModel(docWithConfigAndRadio, EMRadioOnServer);

            }
            catch (Exception e)
            {
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInTheOperaitonOfBLDocumentToEMRadio, e);
            }
        }


        public IBLDocument GenerateDefaultRadioBLNodeRecSet(Pritatro.CommonCPS.Server.CommonDBConstants.PACType pacType)
        {
            try
            {
                // Builds the default structure of the record set named Radios for the given PAC
                // type.
                return BLOperationInternalUtilitiy.CreateDefStructureOfSet("Radios", pacType);
            }
            catch (Exception e)
            {
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInGenerateDefaultRadioBLNodeRecSet, e);
            }
        }




        /// <summary>
        /// Get general Document for only in Radio NODE mode (current Radio is the only record in Radio NODE)
        /// </summary>
        /// <param name="emRadio">Radio in server</param>
        /// <param name="_productFamily"></param>
        /// <returns></returns>
        public IBLDocument GetDocumentForOnlyRadioNode(KeyValuePair<Radio, Codeplug> emRadio, ProductFamily _productFamily, IList<string> appOptions = null)
        {
            IBLDocument doc = null;
            try
            {
                // With no configuration, the called method generates the radio set and virtual
                // option model from the radio's MVO. Mismatch options are null, so no mismatch
                // step runs.
                doc = GetFullDocument_FromDBNodeAndRadio(
          null,
          new RadioWithMismatchOptions() { Radio = emRadio.Key, WorkingCodeplug = emRadio.Value, MismatchOptions = null, AppOptions = appOptions });

                return doc;
            }
            catch (Exception e)
            {
                if (doc != null)
                {
                    doc.Dispose();
                    doc = null;
                }
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorGetFullDocumentFunction, e);
            }
        }

        public IBLDocument GetFullDocument_FromDBNodeAndRadio(Configuration config, RadioWithMismatchOptions radioToLoad)
        {
            // These checks run before the try block, so their ArgumentExceptions reach the caller
            // unwrapped, unlike failures further down. Both the radio and its working codeplug are
            // required.
            if (radioToLoad.Radio == null || radioToLoad.WorkingCodeplug == null)
            {
                throw new ArgumentException();
            }

            ProductFamily pf = ProductFamily.Null;
            if (radioToLoad.Radio.ProductFamily.HasValue)
            {
                pf = (ProductFamily)radioToLoad.Radio.ProductFamily.Value;
            }
            // A missing family stays Null. Null and Max are both rejected.
            if (pf == ProductFamily.Null || pf == ProductFamily.Max)
            {
                throw new ArgumentException();
            }

            IBLDocument doc = null;
            try
            {
                PACType pac = pf.Convert();

                #region Get MVO
                MVOEntry newMVO = GetMVOEntryFromRadio(radioToLoad.EMRadio).MvoEntry;
                // App options, which may be null, are appended by the PAC-specific logic to the
                // MVO derived from the radio.
                PacSpecialLogicFactory.GetPacSpecialLogic(pf.Convert()).AppendAppOptionsToMVOEntry(newMVO, radioToLoad.AppOptions);
                // Mismatch options are applied only when the list is non-null and has entries. The
                // configuration is passed along and may be null here.
                if (radioToLoad.MismatchOptions != null && radioToLoad.MismatchOptions.Any())
                {
                    OptionMismatchFactory.CreateInstance(pac).AddMismatchOptionsToMVOEntry(config, radioToLoad.MismatchOptions, pf, newMVO);
                }
                #endregion
                // With a configuration, the document is opened from it for this MVO. Without one,
                // a radio set and virtual option model are generated instead.
                if (config != null)
                {
                    doc = BLLoaderFactory.Instance(pac).OpenConfiguraitonFromRadio(config, newMVO);
                }
                else
                {
                    doc = BLLoaderFactory.Instance(pac).GenerateRadioSetAndVirtualOptionModel(newMVO);
                }

                // Copying is done in construct mode, so a document already in edit mode is
                // switched back first.
                if (doc.IsEditMode)
                {
                    DocumentFactorySingleTon.Factory.BeginConstructDocument(doc);
                }
                CopyRadioDataIntoDocument(doc, radioToLoad.EMRadio);

                IBLDocument result = doc;

                // Whatever mode the copy left it in, the caller receives the document in edit
                // mode.
                if (!doc.IsEditMode)
                {
                    DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
                }

                return result;
            }
            catch (Exception e)
            {
                if (doc != null)
                {
                    doc.Dispose();
                    doc = null;
                }
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorGetFullDocumentFunction, e);
            }
        }

        /// <summary>
        /// Writes a radio's data into the document's existing current radio record; unlike
        /// LoadRadioIntoDocument, it does not replace that record. The document ends in edit mode,
        /// marked clean, and the same instance is returned.
        /// </summary>
        public IBLDocument CopyRadioDataIntoDocument(IBLDocument docOfConfig, KeyValuePair<Radio, Codeplug> emRadio)
        {
            try
            {
                if (docOfConfig.CurRadio == null)
                {
                    // Thrown inside the try, so it reaches the caller wrapped as
                    // ErrorInCopyRadioDataIntoDocumentOperation.
                    throw new ArgumentNullException("docOfConfig.CurRadio shall have value.");
                }

                #region copy generic data
                IRadioDataTransporter radioConverter = RadioDataTransporter.CreateInstance(docOfConfig.ProductLine.Convert());
                if (docOfConfig.IsEditMode)
                {
                    DocumentFactorySingleTon.Factory.BeginConstructDocument(docOfConfig);
                }
                // Entity data goes into the current radio node first. Then radio-specific fields
                // that have several instances are written into the wider document.
                radioConverter.EntityModel2BLNode(emRadio, docOfConfig.CurRadio);

                radioConverter.RtoC_RadioSpecificFields_MultiInstanceInConfig(emRadio, docOfConfig);

                // Here the version comes from the codeplug itself, while
                // LoadRadioIntoDocForConstruct takes it from the derived MVO.
                docOfConfig.CodeplugVersion = emRadio.Value.CodeplugVersion;

                // The radio's serial number becomes the record's SetName.
                if (docOfConfig.CurRadio != null)
                {
                    (docOfConfig.CurRadio.GetField("SetName") as IStrField).Value = emRadio.Key.SerialNumber;
                }

                #endregion
                // PCI fields are written only after the document has returned to edit mode.
                if (!docOfConfig.IsEditMode)
                {
                    DocumentFactorySingleTon.Factory.BeginEditDocument(docOfConfig);
                }

                #region Copy PCI Fields and  Set UsedPCIs
                CopyPCIFields_FromRadioToDoc(docOfConfig, emRadio);
                #endregion

                // Marks the document clean once all radio data, PCI fields included, has been
                // written.
                docOfConfig.SetDocumentClean();

                return docOfConfig;
            }
            catch (Exception e)
            {
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInCopyRadioDataIntoDocumentOperation, e);
            }

        }

        // copy pci fields from radio to document
        private static void CopyPCIFields_FromRadioToDoc(IBLDocument docOfConfig, KeyValuePair<Radio, Codeplug> emRadio)
        {
            // PCI field values come from the transporter for the radio's own family. When it
            // returns null, no fields are written.
            MultipleFieldsXML fields = RadioDataTransporter.CreateInstance(((ProductFamily)emRadio.Key.ProductFamily.Value).Convert()).GetPCIFields(emRadio);
            if (fields != null)
            {
                // Each value goes to the field of the same name on the first record of the
                // top-level VirtualRadioOptions set.
                IRecord vroRec = docOfConfig.Root.GetRecSetOfTopLevel("VirtualRadioOptions")[0];
                foreach (NameAndValue nv in fields.NameAndValueList)
                {
                    vroRec.GetField(nv.Name).SetFieldValue(nv.Value);
                }
            }

            // Only APX codeplugs update LastUsedPCIs: it is set to their converted used-PCI value,
            // or to null when they carry none. Other codeplug types leave it unchanged.
            if (emRadio.Value is APXCodeplug)
            {
                docOfConfig.LastUsedPCIs = ((emRadio.Value as APXCodeplug).ConfiguraitonUsedPCIs != null) ? PCIMack.ConvertBack((emRadio.Value as APXCodeplug).ConfiguraitonUsedPCIs) : null;
            }
        }



        /// <summary>
        /// Load radio into documen
        /// </summary>
        /// <param name="docOfConfig">
        /// opend doc
        ///  <para>would be changed after the operation</para>
        /// </param>
        /// <param name="emRadio"></param>
        /// <param name="appOptions"></param>
        public void LoadRadioIntoDocument(IBLDocument docOfConfig, KeyValuePair<Radio, Codeplug> emRadio,IList<string> appOptions)
        {
            // The construct step can leave the document in construct mode. This switches it to
            // edit mode afterwards.
            LoadRadioIntoDocForConstruct(docOfConfig, emRadio, appOptions);
            if (!docOfConfig.IsEditMode)
            {
                DocumentFactorySingleTon.Factory.BeginEditDocument(docOfConfig);
            }
        }

        /// <summary>
        /// Replaces the document's current radio with one rebuilt from the radio. The document may
        /// be left in construct mode, so callers needing edit mode use LoadRadioIntoDocument.
        /// </summary>
        public void LoadRadioIntoDocForConstruct(IBLDocument docOfConfig, KeyValuePair<Radio, Codeplug> emRadio, IList<string> appOptions)
        {
            bool isRunMVORule = true;
            ProductFamily pf = (ProductFamily)emRadio.Key.ProductFamily.Value;

            try
            {
                #region Remove current radio
                // Any existing current radio is deleted from its parent record set, in construct
                // mode, before the new default radio record is appended.
                if (docOfConfig.CurRadio != null)
                {
                    if (docOfConfig.IsEditMode)
                    {
                        DocumentFactorySingleTon.Factory.BeginConstructDocument(docOfConfig);
                    }
                    (docOfConfig.CurRadio.Parent as IRecSet).DelRecord(docOfConfig.CurRadio);
                }
                #endregion

                IRadioDataTransporter radioConverter = RadioDataTransporter.CreateInstance(docOfConfig.ProductLine.Convert());
                // The MVO derived from the radio, with app options appended, shapes the default
                // radio record appended next. It also drives the MVO rules applied as a normal
                // construct action.
                MVOArgs mvoArgs = GetMVOEntryFromRadio(emRadio);
                PacSpecialLogicFactory.GetPacSpecialLogic(pf.Convert()).AppendAppOptionsToMVOEntry(mvoArgs.MvoEntry, appOptions);

                BLOperationInternalUtilitiy.AppendDefaultRadioRecord2Configuration(docOfConfig, mvoArgs.MvoEntry);
                if (isRunMVORule)
                {
                    MVOProvider.SingleInstance.ApplyMVOWithoutInEditMode(docOfConfig, mvoArgs, ActionTypes.ActionTypeNormalConstruct);
                }

                // Entity data is copied in construct mode, switching again if the MVO step left
                // the document in edit mode.
                if (docOfConfig.IsEditMode)
                {
                    DocumentFactorySingleTon.Factory.BeginConstructDocument(docOfConfig);
                }
                radioConverter.EntityModel2BLNode(emRadio, docOfConfig.CurRadio);
                radioConverter.RtoC_RadioSpecificFields_MultiInstanceInConfig(emRadio, docOfConfig);

                // The version comes from the MVO. For a PCR_BP radio it therefore reads 01.00.00
                // whatever the codeplug states, because GetMVOEntryFromRadio fixes that version.
                docOfConfig.CodeplugVersion = mvoArgs.MvoEntry.Version.ToString();

                if (docOfConfig.CurRadio != null)
                {
                    (docOfConfig.CurRadio.GetField("SetName") as IStrField).Value = emRadio.Key.SerialNumber;
                }
                // Marked clean here without changing the document's mode.
                docOfConfig.SetDocumentClean();
            }
            catch (Exception e)
            {
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInCopyRadioDataIntoDocumentOperation, e);
            }
        }

        /// <summary>
        /// First converts the PCI field values in mvoArgs into options on the MVO. It then appends
        /// the default radio record and writes those PCI values into the virtual radio option
        /// fields. A document in edit mode is switched to construct mode before the writes and is
        /// not switched back.
        /// </summary>
        public void AppendDefaultRadioRecord2Configuration(IBLDocument Doc_C, MVOArgs mvoArgs)
        {
            try
            {
                PACType pac = Doc_C.ProductLine.Convert();
                IRadioDataTransporter dataTransporter = RadioDataTransporter.CreateInstance(Doc_C.ProductLine.Convert());

                #region convert PCIFields to License in mvoentry
                MVOEntry mvo = MVOProvider.SingleInstance.ConvertPCIFieldsToOptions(pac, mvoArgs.MvoEntry, mvoArgs.Fields_OfOptions);
                #endregion

                IBLDocument returnDoc = BLOperationInternalUtilitiy.AppendDefaultRadioRecord2Configuration(Doc_C, mvo);
                if (returnDoc.IsEditMode)
                {
                    DocumentFactorySingleTon.Factory.BeginConstructDocument(returnDoc);
                }
                #region Render PCI fields into model
                MVOProvider.SingleInstance.SetVirtualRadioOptionsFields_PCI(mvoArgs.Fields_OfOptions, returnDoc);
                #endregion
            }
            catch (Exception e)
            {
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorToAppendRecordToConfiguration, e);
            }
        }


        #region private static method
        /// <summary>
        /// Creates the default document, puts it in edit mode, then sets the new radio's version
        /// and timing fields. A partly built document is disposed on failure.
        /// </summary>
        public IBLDocument CreateDefaultFullDocument(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            IBLDocument Doc = null;
            try
            {
                Doc = BLOperationInternalUtilitiy.CreateDefaultFullDocument(productFamily, mvoEntry, false);
                DocumentFactorySingleTon.Factory.BeginEditDocument(Doc);
                RadioDataTransporter.CreateInstance(productFamily.Convert()).UpdateVersionAndTimingFieldsOfRadio_WhileNewDefault(Doc);

                return Doc;
            }
            catch (Exception e)
            {
                if (Doc != null)
                {
                    Doc.Dispose();
                    Doc = null;
                }
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInCreateConfigurationOfOriginalDefault, e);
            }
        }

        /// <summary>
        /// Get valid full document for radio
        /// </summary>
        /// <param name="config"></param>
        /// <param name="EMRadio"></param>
        /// <returns></returns>
        public IBLDocument GetFullFilledDocument(Configuration config, KeyValuePair<Radio, Codeplug> EMRadio)
        {
            IBLDocument Doc_RadioConfig = null;
            try
            {
                #region First get P25OTAP object
                ProductFamily productFamily = (ProductFamily)EMRadio.Key.ProductFamily.Value;

                IRadioDataTransporter radioConverter = RadioDataTransporter.CreateInstance(productFamily.Convert());
                BLVersion blVersion = new BLVersion(EMRadio.Value.CodeplugVersion);
                #endregion

                MVOEntry mvo = GetMVOEntryFromRadio(EMRadio).MvoEntry;

                #region get document and set to dirty status, then fill in root record set
                // Missing records of the configuration are filled for this MVO as an error-fix
                // open. The updated document is then loaded with the radio.
                Doc_RadioConfig = BLOperationInternalUtilitiy.FillMissedConfigurationRecords(config, productFamily, mvo, ActionTypes.ActionTypeOpenForErrorFix).UpdatedDoc;
                #endregion

                LoadRadioIntoDocument(Doc_RadioConfig, EMRadio, null);

                return Doc_RadioConfig;
            }
            catch (Exception e)
            {
                if (Doc_RadioConfig != null)
                {
                    Doc_RadioConfig.Dispose();
                    Doc_RadioConfig = null;
                }
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInFillMissedConfigurationRecordsOperation, e);
            }
        }
        /// <summary>
        /// Get SyncData from configuration
        /// </summary>
        /// <param name="config"></param>
        /// <param name="productFamily"></param>
        /// <returns></returns>
        public SyncData GetSyncDataOfConfiguration(Configuration config, Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily)
        {
            try
            {
                // The document is opened read-only and disposed by the using block once the sync
                // data for mobile radio use has been read.
                using (IBLDocument doc = BLOperationInternalUtilitiy.OpenBLDocument(productFamily.Convert(), config, productFamily, DocMode.DocModeReadonly, null))
                {
                    return RadioDataTransporter.CreateInstance(productFamily.Convert()).GetSyncDataFromConfiguration(doc, DataUsageEnum.DataUsage_ForMobileRadio);
                }
            }
            catch (Exception e)
            {
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInGetSyncDataOfConfiguration, e);
            }
        }

        /// <summary>
        /// get MVOEntry from EMRadio
        /// </summary>
        /// <param name="EMRadio"></param>
        /// <returns>MVOArgs, with PCI FieldsName and value properties</returns>
        public MVOArgs GetMVOEntryFromRadio(KeyValuePair<Radio, Codeplug> EMRadio)
        {
            try
            {
                #region convert RM radio into BLRadio
                PACType _pac = ((ProductFamily)EMRadio.Key.ProductFamily.Value).Convert();
                IRadioDataTransporter radioConverter = RadioDataTransporter.CreateInstance(_pac);
                #endregion

                // The version used to look up field names comes from the PAC-specific logic, not
                // directly from the codeplug.
                BLVersion version = PacSpecialLogicFactory.GetPacSpecialLogic(_pac).GetVersionForQueryFPSFields(EMRadio);

                //first time to get fps name
                MVOArgs mvoArgs = radioConverter.RetrieveMVOFromRadio(EMRadio, new List<string>());
                // Two retrievals are needed. The first, with no field names, gives a base MVO,
                // used with that version to look up the FPS field names. The second retrieves
                // those fields so that Fields_OfOptions holds their values.
                List<string> pciFieldsName = BLOperationInternalUtilitiy.GetFPSFieldsName(_pac, mvoArgs.MvoEntry, version);

                MVOArgs mvoArgsAll = radioConverter.RetrieveMVOFromRadio(EMRadio, pciFieldsName);
                // The retrieved PCI values are converted into options on a new MVO, which replaces
                // the one in the result. Fields_OfOptions keeps the raw values.
                MVOEntry resultMvo = MVOProvider.SingleInstance.ConvertPCIFieldsToOptions(_pac, mvoArgsAll.MvoEntry, mvoArgsAll.Fields_OfOptions);
                mvoArgsAll.MvoEntry = resultMvo;
                // For PCR_BP, the model number is taken from the radio and the version is fixed at
                // 01.00.00.
                if (_pac == PACType.PCR_BP)
                {
                    mvoArgsAll.MvoEntry.ModelNumber = EMRadio.Key.ModelNumber;
                    mvoArgsAll.MvoEntry.Version = new BLVersion("01.00.00");
                }
                return mvoArgsAll;
            }
            catch (Exception e)
            {
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInGetMVOEntryFromRadio, e);
            }
        }

        /// <summary>
        /// Compares the radio's PCI field values with the values the document expects for the
        /// codeplug's firmware, using the same two-pass retrieval as GetMVOEntryFromRadio. It
        /// returns false at the first field present in both lists whose value differs, and true
        /// otherwise, including when no names match.
        /// </summary>
        public bool FindAndcheckPCIFieldValue(Radio radio, Codeplug codeplug, IBLDocument doc)
        {
            try
            {
                bool found = true;
                KeyValuePair<Radio, Codeplug> emRadio = new KeyValuePair<Radio, Codeplug>(radio, codeplug);
                PACType _pac = ((ProductFamily)radio.ProductFamily.Value).Convert();
                IRadioDataTransporter radioConverter = RadioDataTransporter.CreateInstance(_pac);
                MVOArgs mvoArgs = radioConverter.RetrieveMVOFromRadio(emRadio, new List<string>());

                // get correct fps/pci name in radio
                BLVersion version = PacSpecialLogicFactory.GetPacSpecialLogic(_pac).GetVersionForQueryFPSFields(emRadio);
                List<string> pciFieldsName = BLOperationInternalUtilitiy.GetFPSFieldsName(_pac, mvoArgs.MvoEntry, version);

                MVOArgs originalMvoArgs = radioConverter.RetrieveMVOFromRadio(emRadio, pciFieldsName);
                Dictionary<string, string> radioPCIFields = originalMvoArgs.Fields_OfOptions;

                // get all pci/fps fields for check
                List<KeyValuePair<string, bool>> checkedFields = BLOperationInternalUtilitiy.GetPCIFieldsByFirmware(doc, originalMvoArgs.MvoEntry, codeplug.FirmwareVersion);

                // check pci fields
                foreach (KeyValuePair<string, string> field in radioPCIFields)
                {
                    foreach (KeyValuePair<string, bool> kv in checkedFields)
                    {
                        // Radio values are read with bool.Parse, so text other than true or false
                        // throws FormatException, which is wrapped below. For example, a radio
                        // field valued True against an expected false returns false at once.
                        if (field.Key == kv.Key && (bool.Parse(field.Value)) != kv.Value)
                        {
                            return false;
                        }
                    }
                }
                return found;
            }
            catch (Exception e)
            {
                throw ExceptionHelper.ConvertToCommonException(Pritatro.Common.CustomException.CommonErrorCode.ErrorInFindAndCheckPCIFieldValue, e);
            }
        }

        /// <summary>
        /// Builds only a one-entry map that sets CodeplugVersion to the new version; no document or
        /// radio is changed here.
        /// </summary>
        public ResultOfUpgradeCPVersion UpgradeCPVersion(InputOfUpgradeCPVersion inputOfUpgradeVersion)
        {
            Dictionary<string, object> propertiesNeedUpdated = new Dictionary<string, object>();
            propertiesNeedUpdated.Add("CodeplugVersion", inputOfUpgradeVersion.NewCPVersion);
            return new ResultOfUpgradeCPVersion()
            {
                PropertiesNeedUpdated = propertiesNeedUpdated
            };
        }


        #endregion
        #endregion
    }
}
