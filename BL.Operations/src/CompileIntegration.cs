#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using BL.Compile.Interface;
using BL.Compile.Interface.DataContract;
using BL.Compile.Interface.Parameters;
using BL.Compile.Service;
using BL.Constructor.Interface;
using BL.Constructor.Interface.MinimalBaseline;
using BL.Constructor.Interface.Object;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using BL.DBUpgrade;
using BL.Operations.Interfaces;
using BL.Operations.PacSpecialLogic.Service;
using BL.Operations.Utility;
using BL.RFHooks;
using BL.RFResourceRepository;
using BL.Utility;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.RadioSyncAlgorithm;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.Layout;
using Radio = Pritatro.CommonCPS.Server.EntityModel.Radio;

#endregion
namespace BL.Operations
{
    /// <summary>
    /// The constructor is private, so the only instance is the one held in _SingleInstance and
    /// handed out by SingleInstance; every caller therefore shares the same radioDataHandler field.
    /// </summary>
    public class CompileIntegration : ICompileIntegration
    {
        /// <summary>
        /// Captured once when the singleton is built, so RadioData_Operations.SingleInstance must
        /// already be usable during type initialisation; ParsePBA uses it to turn a document into
        /// an entity pair and GenerateBLDocumentFromDBNode uses it to load a radio into a document.
        /// </summary>
        IRadioData_Operations radioDataHandler = RadioData_Operations.SingleInstance;

        /// <summary>
        /// Created by the static field initializer, which also runs the instance field initializer
        /// above.
        /// </summary>
        static ICompileIntegration _SingleInstance = new CompileIntegration();

        private CompileIntegration() 
        {
            //Empty constuctor for Singleton Pattern.
        }

        public static ICompileIntegration SingleInstance
        {
            get { return _SingleInstance; }
        }


        //-------------------------------------------------------------------
        //________________________For All Software___________________________

        public ResultOfImportPBA ImportPBA(PbaObject pba, DeviceInfo deviceInfo, ImportParameter importPara)
        {
            // Import passes no server-side radio to ParsePBA, so the entity pair is built from the
            // PBA alone, and the password check follows importPara; after the codeplug version is
            // stamped, the unpacked document is disposed, so only the entity pair and
            // Configuration in the result should be used.
            try
            {
                ResultOfImportPBA ret = ParsePBA(pba,
                    deviceInfo,
                    null,
                    Pritatro.CommonCPS.Server.CommonDBConstants.OperationType.Import,
                    importPara.Password,
                    importPara.IsPasswordRequired);
                // The converted family picks the logic manager, which receives the new entity
                // radio, its codeplug and the caller's original deviceInfo.
                var productFamily = CommonUtility.ProductFamilyConverter.FromCCCProductFamily(deviceInfo.Family);

                //the serial number code in this method will convert the deviceinfo to our internal deviceinfo
                RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert()).UpdateCodeplugVersion(ret.EMRadio.Key,
                    ret.EMRadio.Value, deviceInfo);
                ((IDisposable)ret.UnpackedDoc)?.Dispose();
                return ret;
            }
            catch (Exception ex)
            {
                // Every failure, from parsing, password validation or the version update, is
                // reported under the single BL_CI_ImportPBA code.
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_ImportPBA, ex);
            }
        }

        /// <summary>
        /// Same steps and error code as ImportPBA, except the unpacked document is not disposed, so
        /// the caller can keep using result.UnpackedDoc and owns its lifetime.
        /// </summary>
        public ResultOfImportPBA ImportPBAWithDocument(PbaObject pba, DeviceInfo deviceInfo, ImportParameter importPara)
        {
            try
            {
                ResultOfImportPBA ret = ParsePBA(pba,
                    deviceInfo,
                    null,
                    Pritatro.CommonCPS.Server.CommonDBConstants.OperationType.Import,
                    importPara.Password,
                    importPara.IsPasswordRequired);
                var productFamily = CommonUtility.ProductFamilyConverter.FromCCCProductFamily(deviceInfo.Family);

                //the serial number code in this method will convert the deviceinfo to our internal deviceinfo
                RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert()).UpdateCodeplugVersion(ret.EMRadio.Key,
                    ret.EMRadio.Value, deviceInfo);

                return ret;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_ImportPBA, ex);
            }
        }

        public ResultOfExportPBA ExportPBA(Configuration config, DeviceInfo deviceInfo, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler prepackHandler, byte[] provTables)
        {
            try
            {
                // Reads the family of the first child node before GenerateBLDocumentFromDBNode
                // overwrites it; an empty ChildNodesList throws here and, like the INVALID case,
                // is reported as BL_CI_ExportPBA.
                if (config.DBNode.ChildNodesList[0].ProductFamily == (int) Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.INVALID)
                {
                    throw new Exception("invalid product family");
                }
                var invalidNode = false;
                // PackPBA returns the compiled PBA as Key and the document it was compiled from as
                // Value, and sets invalidNode from that document.
                var ret = PackPBA(config, deviceInfo, EMRadioOnServer, prepackHandler, out invalidNode, provTables);
                var doc = ret.Value;
                var curPacType = doc.ProductLine.Convert();  //pacType: SCATALINA/STREAMLINE_II/UNIVERSA
                // Copies fields from the packed document back into the caller's deviceInfo, so the
                // object passed in is changed by this export.
                UpdateField_FromDocToDeviceInfo(doc, deviceInfo, curPacType);
                // Runs after packing because it works on the already compiled PbaObject, using the
                // server codeplug as the source.
                ProcessLanguagePacksForExport(ret.Key, EMRadioOnServer.Value, curPacType);  //adding more info to PBA to-be-exported.
                // Unlike WriteRadio, the packed document is not returned.
                return new ResultOfExportPBA() { PbaObject = ret.Key, HasInvalidFields = invalidNode };
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_ExportPBA, ex);
            }
        }

        //-------------------------------------------------------------------
        //_________________________For Mission Critical______________________
        public ResultOfImportPBA ReadRadio(PbaObject pba,
                                           DeviceInfo deviceInfo,
                                           KeyValuePair<Radio, Codeplug>? EMRadioOnServer,
                                           string password)
        {
            try
            {
                // The password is checked by default; the check is skipped only when the server
                // codeplug is a MatrixCodeplug and isHiddenPwd accepts the caller's password for
                // this serial number.
                var isPasswordRequired = true;
                if (EMRadioOnServer != null)
                {
                    if (EMRadioOnServer.Value.Value is MatrixCodeplug &&
                        CommonSecurity.isHiddenPwd(password, deviceInfo.SerialNumber))
                    {
                        isPasswordRequired = false;
                    }
                    // For an APXRadio the caller's password is replaced by the radio's
                    // ReadPassword; this happens after the hidden-password test, so that test
                    // still sees the caller's value.
                    if (EMRadioOnServer.Value.Key is APXRadio)
                    {
                        //This requires V1.1 interface.
                        password = (EMRadioOnServer.Value.Key as APXRadio).ReadPassword;
                    }
                }

                // With Read, the server pair is handed on so BLDocumentToEMRadio can build the
                // entity model against the existing radio; when it is null, the password stays
                // required and the caller's password is used.
                return ParsePBA(pba,
                    deviceInfo,
                    EMRadioOnServer,
                    Pritatro.CommonCPS.Server.CommonDBConstants.OperationType.Read,
                    password,
                    isPasswordRequired);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_ReadRadio, ex);
            }
        }

        public ResultOfExportPBA WriteRadio(Configuration config,
                                            DeviceInfo deviceInfo,
                                            KeyValuePair<Radio, Codeplug> EMRadioOnServer, 
                                            PrepackHandler prepackHandler, 
                                            byte[] provTables)
        {
            try
            {
				// ProductFamily.Value throws when the entity radio has no family; that failure is
				// reported as BL_CI_WriteRadio.
				var productFamily = (ProductFamily)EMRadioOnServer.Key.ProductFamily.Value;
                // A null config is accepted only for families that skip packing, which get an
                // empty PbaObject with HasInvalidFields false and no document; any other family
                // goes on to PackPBA, which reads config.DBNode.
                if (config == null && !BLOperationInternalUtilitiy.RequirePBAPackProcess(productFamily))
                {
                    //for assure, it is not necessary to create this new object every time. But the HasInvalidFields need to updated everytime.
                    return new ResultOfExportPBA() { PbaObject = new PbaObject() };
                }
                var invalidNode = false;
                var ret = PackPBA(config, deviceInfo, EMRadioOnServer, prepackHandler, out invalidNode, provTables);
                // Returns the packed document as well, but unlike ExportPBA neither updates
                // deviceInfo nor adds language packs.
                return new ResultOfExportPBA() { PbaObject = ret.Key, BLDocument=ret.Value, HasInvalidFields = invalidNode };
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_WriteRadio, ex);
            }
        }

        public SpellCheckResult SpellCheck(Configuration config, 
                                           KeyValuePair<Radio, Codeplug> EMRadioOnServer, 
                                           PrepackHandler prepackHandler, 
                                           IList<string> appOptions)
        {
            try
            {
                // The caller picks appOptions here, whereas PackPBA always loads every option in
                // CommonConsts.AllAppOptions.
                UpdatedData updatedData = GenerateBLDocumentFromDBNode(config, EMRadioOnServer, appOptions);
                
                // The prepack handler runs before checking so the spell check sees the same edits
                // a pack would apply.
                if (prepackHandler != null)
                {
                    prepackHandler(updatedData.UpdatedDoc, EMRadioOnServer);
                }

                return SpellCheck(updatedData);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_SpellCheck, ex);
            }
        }

        public SpellCheckResult SpellCheck(IBLDocument doc, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler prepackHandler)
        {
            try
            {
                // The caller's document is completed with missing records instead of being rebuilt
                // from a Configuration; EMRadioOnServer is used only by the prepack handler.
                UpdatedData updatedData = GenerateBLDocumentFromPartialDoc(doc);

                if (prepackHandler != null)
                {
                    prepackHandler(updatedData.UpdatedDoc, EMRadioOnServer);
                }

                return SpellCheck(updatedData);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_SpellCheck, ex);
            }
        }

        //-------------------------------------------------------------------
        //_______________________________BL______________________________
        internal PbaObject Compile(IBLDocument doc)
        {
            // Compiles with the same true flag PackPBA uses; unlike the public Compile overload,
            // exceptions are not converted here.
            return BLOperationInternalUtilitiy.Compile(doc, true);
        }

        public List<KeyValuePair<int, KeyValuePair<int, int>>> GetDynamicBlockSizeList(ProductFamily productFamily, string version)
        {
            try
            {
                // Pure pass-through; any failure is reported as BL_CI_GetDynamicBlockSizeList.
                return BLOperationInternalUtilitiy.GetDynamicBlockSizeList(productFamily, version);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_GetDynamicBlockSizeList, ex);
            }
        }

        /// <summary>
        /// Shared by ImportPBA, ImportPBAWithDocument and ReadRadio; op and the password arguments
        /// decide how the codeplug password column is filled and whether it is validated.
        /// </summary>
        private ResultOfImportPBA ParsePBA(PbaObject pba,
                                           DeviceInfo deviceInfo,
                                           KeyValuePair<Radio, Codeplug>? EMRadioOnServer,
                                           Pritatro.CommonCPS.Server.CommonDBConstants.OperationType op,
                                           string password,
                                           bool IsPasswordRequired)
        {
            // The logger and stopwatch only record timings of each stage; no result depends on
            // them.
            var logger = LogManager.GetLogger("Exception_Logger");
            var sw = new EnStopwatch();
            sw.Start();

            var result = new ResultOfImportPBA();
            var productFamily = CommonUtility.ProductFamilyConverter.FromCCCProductFamily(deviceInfo.Family);

            // Families that skip unpacking get a result filled by ProcessNotRequireUnpackCodeplug
            // alone, so the document, password and Configuration steps below, and
            // IsPasswordRequired, have no effect for them.
            if (!BLOperationInternalUtilitiy.RequirePBAUnpackProcess(productFamily))
            {
                BLOperationInternalUtilitiy.ProcessNotRequireUnpackCodeplug(result, pba, productFamily, EMRadioOnServer);
                return result;
            }
            

            //Get original MVOEntry
            sw.Start();

            // The MVO entry read from the PBA defines which document structure is built next.
            MVOEntry originalMVO = ((Operations)OperationFactory.Instance).GenerateMVOEntryFromPBA(pba, productFamily, deviceInfo);

            sw.Stop();
            Console.WriteLine("[Take MVO from PBA] takes " + sw.LastData);
            logger.Debug("[Take MVO from PBA] takes " + sw.LastData);

            //UnpackedDoc represents the entity-model, doesn't the messed business-work-model.
            sw.Start();
            result.UnpackedDoc = BLOperationInternalUtilitiy.CreateStructureOfRadioAndConfiguration(productFamily, originalMVO, true);
            sw.Stop();
            Console.WriteLine("[CreateStructureOfRadioAndConfiguration] takes " + sw.LastData);
            logger.Debug("[CreateStructureOfRadioAndConfiguration] takes " + sw.LastData);

            sw.Start();
            BLOperationInternalUtilitiy.Decompile(result.UnpackedDoc, pba, deviceInfo);
            sw.Stop();
            Console.WriteLine("[Decompile] takes " + sw.LastData);
            logger.Debug("[Decompile] takes " + sw.LastData);


            sw.Start();
            // Runs before the document is converted, so any fields written from deviceInfo are
            // present when BLDocumentToEMRadio reads the document.
            UpdateField_FromDeviceInfoToDoc(deviceInfo, result.UnpackedDoc, productFamily.Convert());;
            // EMRadioOnServer is null for imports and the server pair for reads.
            result.EMRadio = radioDataHandler.BLDocumentToEMRadio(result.UnpackedDoc, EMRadioOnServer);
            sw.Stop();
            Console.WriteLine("[BLDocumentToEMRadio] takes " + sw.LastData);
            logger.Debug("[BLDocumentToEMRadio] takes " + sw.LastData);

            //-------------------------------------------------we have binded the internal-layer doc to the database.
            sw.Start();
            CMDBLLLogicManager codePlugInhandler = RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert());
            // The password column is filled for every operation, before and independent of the
            // validation below, which runs only when IsPasswordRequired is true.
            codePlugInhandler.PopulatePassword2CodeplugColumn(result.UnpackedDoc, op, result.EMRadio, deviceInfo);
            if (IsPasswordRequired)
            {
                codePlugInhandler.ValidatePassword(deviceInfo,
                                                   op,
                                                   password,
                                                   result.UnpackedDoc);
            }
            sw.Stop();
            logger.Debug("[ValidatePassword] takes " + sw.LastData);

            sw.Start();
            // Needs the entity pair from above because the non-codeplug data is stored on
            // EMRadio.Value.
            DecompileNonCodeplgData(result.EMRadio, result.UnpackedDoc, pba);
            sw.Stop();
            logger.Debug("[DecompileNonCodeplgData] takes " + sw.LastData);

            result.ConfigColumn = CreateConfigurationColumn(result.UnpackedDoc,result.UnpackedDoc.GetDocChangedLog(),productFamily, result.EMRadio);
            result.HasInvalidFields = result.UnpackedDoc.GetInvalidNodeList().Any();

            Console.WriteLine("[Options] takes " + sw.LastData);
            return result;
        }


        /// <summary>
        /// The default EMRadio has a null Key, which skips the original-MVO step; the order matters
        /// because the sync records must be filled before FillSyncDatasourceOfConfiguration reads
        /// the configuration.
        /// </summary>
        public Configuration CreateConfigurationColumn(IBLDocument UnpackedDoc, DocChangedLog changedLog, ProductFamily productFamily, KeyValuePair<Radio,Codeplug> EMRadio = new KeyValuePair<Radio, Codeplug>())
        {
            var logger = LogManager.GetLogger("Exception_Logger");
            var sw = new EnStopwatch();
            sw.Start();

            //Construct Config row
            sw.Start();

            // Builds the Configuration row from the document with options used as the sync source.
            Configuration config = ((Operations)OperationFactory.Instance).GetConfigColumn_SyncDataUpdated(UnpackedDoc, Pritatro.CommonCPS.Server.CommonDBConstants.DataUsageEnum.OptionAsSyncSource);

            sw.Stop();
            logger.Debug("[GetConfigColumn_SyncDataUpdated] takes " + sw.LastData);
            if (EMRadio.Key != null)
            {
                sw.Start();
                PacSpecialLogicFactory.GetPacSpecialLogic(productFamily.Convert()).FillOriginalMVOInformationIntoConfig(config,EMRadio);
                sw.Stop();
                logger.Debug("[FillOriginalMVOInformationIntoConfig] takes " + sw.LastData);
            }
            sw.Start();

            // Replaces whatever DBNode the step above produced with one exported from the same
            // document.
            config.DBNode = ExportData(UnpackedDoc);  
            sw.Stop();
            logger.Debug("[ExportData] takes " + sw.LastData);

            sw.Start();
            // Writes into config.ConfigurationExt.SyncRecords, so the Configuration built above
            // must carry ConfigurationExt.
            OptionListCaculateUtility.FillHoptionDataIntoRecords<SyncDataSourceOfRecord>(UnpackedDoc.ProductLine.Convert(), config.ConfigurationExt.SyncRecords, changedLog);
            sw.Stop();
            logger.Debug("[FillHoptionDataIntoRecords] takes " + sw.LastData);
            sw.Start();
            RecordToConfigurationProcessForImport.FillSyncDatasourceOfConfiguration(config);  //in Import/Sync context, according to clean algorithm,
            sw.Stop();
            Console.WriteLine("[FillSyncDatasourceOfConfiguration] takes " + sw.LastData);     //it finalize the Sync content at import time.
            logger.Debug("[FillSyncDatasourceOfConfiguration] takes " + sw.LastData);

            return config;
        }

        private void UpdateField_FromDeviceInfoToDoc(DeviceInfo deviceInfo, IBLDocument iBLDocument, PACType pACType)
        {
            // Note the helper takes deviceInfo first and the document second; direction is device
            // info into the document.
            RFHandlerFactory.Instance().GetCMDBLLLogicManager(pACType).UpdateField_DeviceInfoToDoc(deviceInfo, iBLDocument);
        }

        public void UpdateField_FromDocToDeviceInfo(IBLDocument doc, DeviceInfo deviceInfo, PACType pACType)
        {
            // Changes the caller's deviceInfo in place from the document's fields.
            RFHandlerFactory.Instance().GetCMDBLLLogicManager(pACType).UpdateField_DocToDeviceInfo(deviceInfo, doc);
        }

        private void ProcessLanguagePacksForExport(PbaObject pba, Codeplug workingCodeplug, PACType pacType)
        {
            // The logic manager for the PAC type does the work on the given PBA and codeplug.
            RFHandlerFactory.Instance().GetCMDBLLLogicManager(pacType).ProcessLanguagePacksForExport(pba, workingCodeplug);
        }

        private Dictionary<string, string> GetFieldsValueFromPBA(ProductFamily productFamily, PbaObject pba,
            List<string> fieldList, DeviceInfo devInfo)
        {
            // Maps each field name to the string form of its first extracted value.
            Dictionary<string, string> fieldValues = new Dictionary<string, string>();
            foreach (string fieldName in fieldList)
            {
                // Only the first entry is used; an empty result list throws, and a null value
                // throws at ToString below.
                ICPFieldData icpFieldData = BLOperationInternalUtilitiy.ExtractFieldValueFromPBA(productFamily, pba, fieldName, devInfo)[0];
                // Dictionary.Add throws if fieldList repeats a name.
                fieldValues.Add(fieldName, icpFieldData.GetFieldValue<object>().ToString());
            }
            return fieldValues;
        }


        #region WriteRadio
        private KeyValuePair<PbaObject,IBLDocument> PackPBA(
            Configuration config,
            DeviceInfo deviceInfo,
            KeyValuePair<Radio, Codeplug> EMRadioOnServer,PrepackHandler prepackHandler, out bool invalidNode, byte[] provTables)
        {
            // The document is built with every app option; GenerateBLDocumentFromDBNode also
            // rejects an entity radio with no or INVALID family and sets the first child node's
            // family.
            var doc = GenerateBLDocumentFromDBNode(config, EMRadioOnServer, CommonConsts.AllAppOptions.ToList()).UpdatedDoc;
            // Put into edit mode before any of the handlers below change the document.
            DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
            // ProductLine was set from the entity radio's family while the document was generated.
            var productFamily = doc.ProductLine;
            var codeplug = EMRadioOnServer.Value;
            CMDBLLLogicManager codePlugInhandler = RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert());
            // The password is written into the document only for codeplugs with PasswordPerDevice.
            if (codeplug.PasswordPerDevice)
            {
                codePlugInhandler.ApplyPasswordToBLDoc(doc, codeplug, productFamily);//Apply the password to BLDoc
            }
            

            codePlugInhandler.HandleVATTSDependency(doc, codeplug);//Handle VATTS Dependency
            // Taken before the prepack handler runs, so nodes the handler makes valid or invalid
            // are not reflected in invalidNode.
            invalidNode = doc.GetInvalidNodeList().Any();
            if (prepackHandler != null)
            {
                prepackHandler(doc, EMRadioOnServer);
            }
            // Compiled only after all edits, so the PBA reflects the password, VATTS and prepack
            // changes.
            PbaObject pba = BLOperationInternalUtilitiy.Compile(doc, true);

            if (EMRadioOnServer.Key.ProductFamily.HasValue)
            {
                // provTables is used only for family value 512; for every other family it is
                // ignored.
                if (EMRadioOnServer.Key.ProductFamily.Value == 512)
                {
                    codePlugInhandler.SpecialHandlingAfterPacking(provTables, pba);
                }
            }
            return new KeyValuePair<PbaObject, IBLDocument>(pba,doc);
        }
        #endregion

        #region SpellCheck
        //The purpose of this method is for isolating different level operations through which our design don't need to duplicate the code.
        //The hidden node with editable state, or custom special handlings after unpacking/before packing can be handled as we always do like packing/unpacking. 
        //After preparing one integrated structure model, the business logic can be fully abstracted away.
        public UpdatedData GenerateBLDocumentFromDBNode(Configuration config, KeyValuePair<Radio, Codeplug> EMRadioOnServer, IList<string> appOptions)
        {
            // A plain exception is thrown here; public callers convert it to their own error code.
            if (!EMRadioOnServer.Key.ProductFamily.HasValue || EMRadioOnServer.Key.ProductFamily.Value == (int)ProductFamily.INVALID)
            {
                throw new Exception("Invalid Entity Model");
            }

            ProductFamily productFamily = (ProductFamily) EMRadioOnServer.Key.ProductFamily;

            var original_MVOEntry_task = new PerformanceTracer("GetMVOEntryFromRadio");
            original_MVOEntry_task.StartWatch();

            // The MVO entry comes from the server-side radio, not from any PBA.
            var original_MVOEntry  = RadioData_Operations.SingleInstance.GetMVOEntryFromRadio(EMRadioOnServer).MvoEntry;

            original_MVOEntry_task.StopWatch();

            //-------------------------------------construct model with NODE STRUCTURE for CP/Spellcheck.-------------------------------------
            var fillMissed_task = new PerformanceTracer("FillMissedConfigurationRecords");
            fillMissed_task.StartWatch();
            // Overwrites the family of the caller's first child node, so config is changed and
            // ChildNodesList must hold at least one node.
            config.DBNode.ChildNodesList[0].ProductFamily = (int)productFamily;
            // Returns the rebuilt document plus the uuids of records it had to add, which the
            // spell check path later reports.
            var updatedData = BLOperationInternalUtilitiy.FillMissedConfigurationRecords(config, productFamily, original_MVOEntry, ActionTypes.Construct);
            fillMissed_task.StopWatch();

            var doc_loading_second_task = new PerformanceTracer("GetBusinessModelOfConfigurationFromRadio");
            doc_loading_second_task.StartWatch();
            // Loads the server radio's data for the given options into the rebuilt document.
            radioDataHandler.LoadRadioIntoDocForConstruct(updatedData.UpdatedDoc,
                EMRadioOnServer, appOptions);
            // Set after loading so the document always ends up with the entity radio's family,
            // whatever loading left there.
            updatedData.UpdatedDoc.ProductLine = productFamily;

            doc_loading_second_task.StopWatch();

            return updatedData;
        }


        private UpdatedData GenerateBLDocumentFromPartialDoc(IBLDocument doc)
        {
            // Same completion step as the Configuration path, but starting from an existing
            // document.
            return ((IConstructorOperations)OperationFactory.Instance).FillMissedConfigurationRecords(doc, ActionTypes.Construct);
        }

        private SpellCheckResult SpellCheck(UpdatedData updatedData)
        {
            // The spell check gets null as its second argument, so it depends only on the
            // document.
            SpellCheckResult ret = ((ICompileOperation)OperationFactory.Instance).SpellCheck(updatedData.UpdatedDoc, null);
            // Attaches the uuids of the records added while completing the document, so callers
            // can see which records were filled in.
            ret.ComplementRecordUuids = updatedData.MissedRecordUuids;

            return ret;
        }
        #endregion

        private DBNode ExportData(IBLDocument doc)
        {
            // Used by CreateConfigurationColumn to produce the DBNode of the Configuration.
            return (OperationFactory.Instance).ExportDBNodeFromDocument(doc);
        }


        public string ExtractPasswordFromXPBAObjects(DeviceInfo deviceInfo, PbaObject pbaObj)
        {
            var productFamily = CommonUtility.ProductFamilyConverter.FromCCCProductFamily(deviceInfo.Family);
            var pacType = CommonUtility.ProductFamilyConverter.Instance.ToPacType(productFamily);
            string fieldName = null;
            // Only STREAMLINE_II is handled; any other PAC type throws NotSupportedException,
            // which is not converted because this method has no try block.
            if (pacType == PACType.STREAMLINE_II)
            {
                fieldName = "RC_CPPASSWORD";
            }
            else
            {
                throw new NotSupportedException("Unsupported PAC type");
            }
            
            string password = String.Empty;
            // Goes through the public wrapper, so extraction failures arrive as
            // BL_CI_ExtractFieldValueFromPBA.
            List<ICPFieldData> fieldValueList = ExtractFieldValueFromPBA(productFamily,
                                                                         pbaObj,
                                                                         fieldName,
                                                                         deviceInfo);
            // A null or empty result returns String.Empty; otherwise only the first value is read,
            // as a string.
            if (fieldValueList != null && fieldValueList.Count > 0)
            {
                password = fieldValueList[0].GetFieldValue<String>();
            }

            return password;
        }

        public List<ICPFieldData> ExtractFieldValueFromPBA(ProductFamily productFamily,
                                                           PbaObject pba,
                                                           string fieldName,
                                                           DeviceInfo devInfo)
        {
            try
            {
                // Returns a list; callers in this class read only its first entry.
                return BLOperationInternalUtilitiy.ExtractFieldValueFromPBA(productFamily, pba, fieldName, devInfo);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_ExtractFieldValueFromPBA, ex);
            }
        }

        public List<ValidationFieldsItem> PopulateValidationFields(List<ValidationInformation> ValidationInfoList,
                                                                   ProductFamily productFamily,
                                                                   PbaObject Pba, 
                                                                   DeviceInfo devInfo)
        {
            try
            {
                // Pass-through; any failure is reported as BL_CI_PopulateValidationFields.
                return BLOperationInternalUtilitiy.PopulateValidationFields(ValidationInfoList, productFamily, Pba, devInfo);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_PopulateValidationFields, ex);
            }
        }

        public void RunPrePackHandler(IBLDocument doc, PrepackData data, PACType pacType)
        {
            // Unlike the other wrappers, exceptions here pass through unconverted.
            RFHandlerFactory.Instance().GetCMDBLLLogicManager(pacType).UpdateDocumentBeforePacking(doc, data);
        }

        public PbaObject Compile(ICPDocument doc, PbaObject original_Pba, DeviceInfo original_DeviceInfo)
        {
            try
            {
                // Compiles against the original PBA and device info, unlike the internal overload
                // that compiles a BL document alone.
                return BLOperationInternalUtilitiy.Compile(doc, original_Pba, original_DeviceInfo);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_Compile, ex);
            }
        }

        public ICPDocument Decompile(ProductFamily productFamily, PbaObject pba, DeviceInfo devInfo)
        {
            try
            {
                return BLOperationInternalUtilitiy.Decompile(productFamily, pba, devInfo);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_Decompile, ex);
            }
        }

        /// <summary>
        /// Use input-parameters to modify the target PBA Object. This can be extended in the future.
        /// </summary>
        public PbaObject ModifyTargetPbaObject_forRestoreJob(ProductFamily productFamily, PbaObject TargetPba, InputParamForModifyPba_ForRestoreJob inputParameters, DeviceInfo devInfo)
        {
            try
            {
                // The PAC type selects which logic manager modifies the target PBA.
                PACType pacType = productFamily.Convert();
                return RFHandlerFactory.Instance().GetCMDBLLLogicManager(pacType).ModifyTargetPbaObject_forRestoreJob(productFamily, TargetPba, inputParameters, devInfo);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_ModifyPbaForRestoreJob, ex);
            }
        }

        public List<DataBlockType> GetDataBlockTypeList(ProductFamily productFamily, BLVersion blVersion)
        {
            try
            {
                // Pass-through; any failure is reported as BL_CI_GetDataBlockTypeList.
                return BLOperationInternalUtilitiy.GetDataBlockTypeList(productFamily, blVersion);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_GetDataBlockTypeList, ex);
            }
        }

        private void DecompileNonCodeplgData(KeyValuePair<Radio, Codeplug> EMRadio, IBLDocument unpackedDoc, PbaObject pba)
        {
            PACType pacType = unpackedDoc.ProductLine.Convert();
            var mvoEntry = MVOProvider.SingleInstance.GetMVOEntryFromBLDocument(unpackedDoc);
            CMDBLLLogicManager codePlugInhandler = RFHandlerFactory.Instance().GetCMDBLLLogicManager(pacType);
            // Five logic-manager steps each read the PBA into the document; all but the bitmap
            // step also take the entity codeplug from EMRadio.Value.
            codePlugInhandler.GetWelcomeBitmap(pba, unpackedDoc, unpackedDoc.ProductLine);
            codePlugInhandler.PopulateLanguagePackageAfterRead(EMRadio.Value, pba, unpackedDoc);
            codePlugInhandler.GetVoiceAnnouncements(EMRadio.Value, pba, unpackedDoc);
            codePlugInhandler.PopulateTextToSpeech(EMRadio.Value, pba, unpackedDoc);
            codePlugInhandler.GetApplications(EMRadio.Value, pba, unpackedDoc);
        }

        public ResetFieldResult SetFieldValue(IField field, object defValue)
        {
            try
            {
                // Three outcomes: equal already (NotResetedEqualToDefValue), set and changed
                // (Reseted), or set but the read-back value is unchanged (NotReseted).
                ResetFieldResult ret = ResetFieldResult.NotReseted;
                // For a reference field defValue is cast to string, so a non-string default throws
                // and is reported as BL_CI_ResetField.
                if (field is IRefField && !((IRefField) field).CanSetValueAccordingToCurContext((string) defValue))
                {
                    throw new Exception("cannot set field " + field.FullName + " to " + (string)defValue);
                }
                var curFieldValue = field.GetFieldValue();
                // object.Equals compares boxed values by type too: current int 5 against default
                // int 5 gives NotResetedEqualToDefValue, but int 5 against long 5 is unequal and
                // the set path runs.
                if (Equals(curFieldValue, defValue))
                {
                    ret = ResetFieldResult.NotResetedEqualToDefValue;
                }
                else
                {
                    field.SetFieldValue(defValue);
                    // Compares with the value read back after setting; if the field keeps 5 when
                    // asked for 7, the result stays NotReseted.
                    if (!Equals(curFieldValue, field.GetFieldValue()))
                    {
                        ret = ResetFieldResult.Reseted;
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_ResetField, ex);
            }
        }

        public ResetFieldResult ResetFieldByMVO(IField field, MVOEntry mvoEntry)
        {
            try
            {
                ResetFieldResult ret = ResetFieldResult.NotReseted;
                var startV = field.StrValueCultureInsensitive; //strValueCultureInsensitive needs startV's original value.
                MTFData data = BLOperationInternalUtilitiy.GetFieldDescByMVO(field, mvoEntry);
                // Compares strings ordinally: a field showing "0" with default "0" gives
                // NotResetedEqualToDefValue without touching the field.
                if (string.Equals(data.DefaultValue, startV, StringComparison.Ordinal))
                {
                    ret = ResetFieldResult.NotResetedEqualToDefValue;
                }
                else
                {
                    // Because of the short-circuit, the before/after string comparison runs only
                    // when the string-based set succeeds; a failed set leaves NotReseted.
                    if (OperationFactory.Instance.TrySetFieldValueByStringValue(field, data.DefaultValue) && //just_for_enum_field pass the range_check to set MDC12.5+non_MDC_Value;
                        !string.Equals(startV, field.StrValueCultureInsensitive, StringComparison.Ordinal))// reset equally for digital_field set to 0, but reseted for enum_field set to 0
                    {
                        ret = ResetFieldResult.Reseted;
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_ResetField, ex);
            }
        }

        public bool IsSupportedCPVersion(ProductFamily productFamily, string cpV)
        {
            try
            {
                // Pass-through; any failure is reported as BL_CI_IsSupportedCPVersion.
                return CompileServiceSingleton.Instance.IsSupportedCPVersion(productFamily, cpV);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_IsSupportedCPVersion, ex);
            }
        }

        public string GetBaselineCPVersion(ProductFamily productFamily)
        {
            try
            {
                // The baseline returned is the minimal supported codeplug version for the family.
                return CompileServiceSingleton.Instance.GetMinimalSupportedCPVersion(productFamily);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.BL_CI_GetBaselineCPVersion, ex);
            }
        }
    }
}
