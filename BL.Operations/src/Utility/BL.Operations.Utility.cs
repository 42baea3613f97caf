using System;
using System.Collections.Generic;
using System.Globalization;

using BL.Constructor.Service;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.CommonUtil;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Utility;
using System.Collections;
using BL.RFHooks;
using BL.Utility.Constants;
using BL.RFHooks.ProcessorInterfaces;
using BL.Core.Service;
using BL.Compile.Service;
using System.Text;
using BL.Constructor.Interface.Object;
using Pritatro.ASTRO.Utility;
using System.Security.Cryptography;


namespace BL.Operations.Utility
{
    /// <summary>
    /// this class is exposed for product specific extension only
    /// </summary>
    public class BLOperationInternalUtilitiy
    {

        private static object lockObj = new object();

        /// <summary>
        /// Create a new Document and populates all of the default information
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public static IBLDocument CreateDefaultConfiguration(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            return BLLoaderFactory.Instance(productFamily.Convert()).GenerateDefaultConfiguration(productFamily, mvoEntry);
        }

        /// <summary>
        /// Create a Doc with structure for set
        /// There may be many sets under this set. Which sets to be created 
        /// depends on the dependency relationship configured 
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="pacType"></param>
        /// <returns></returns>
        public static IBLDocument CreateDefStructureOfSet(string setName, PACType pacType)
        {
            return BLLoaderFactory.Instance(pacType).CreateDefStructureOfSet(setName);
        }

        /// <summary>
        /// Return a doc with header definition which is necessary for PC app
        /// other than loading default configuration.
        /// </summary>
        /// <param name="productFamily"></param>
        /// <returns></returns>
        public static IBLDocument GetBlankBusinessModel(ProductFamily productFamily)
        {
            return DocumentFactorySingleTon.Factory.CreateBLDocument(DocMode.DocMode_View, productFamily);
        }
        /// <summary>
        /// Create a doc object according to the configuration data from DB.
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="config"></param>
        /// <param name="docMode"></param>
        /// <returns></returns>
        public static IBLDocument OpenBLDocument(PACType pacType, Configuration config, ProductFamily productFamily, DocMode docMode,
            MVOEntry mvo = null)
        {
            return BLLoaderFactory.Instance(pacType).OpenBLDocument(config, productFamily, docMode, mvo);
        }

        /// <summary>
        /// To avoid re-create new BLdoc instance, use this API instead of OpenBLDocument.
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="doc"></param>
        /// <param name="dbNode"></param>
        /// <returns></returns>
        public static IBLDocument UpdateBLDocument(PACType pacType, IBLDocument doc, DBNode dbNode)
        {
            return BLLoaderFactory.Instance(pacType).UpdateBLDocument(doc, dbNode);
        }

        /// <summary>
        /// Create doc of config and radio using the specified MVO, both the name and value by default
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="mvoEntry"></param>
        /// <param name="isForCompile"></param>
        /// <returns></returns>
        public static IBLDocument CreateStructureOfRadioAndConfiguration(ProductFamily productFamily, MVOEntry mvoEntry, bool isForCompile)
        {
            IBLDocument doc = null;
            try
            {
                EnStopwatch methodCallsw = new EnStopwatch();
                methodCallsw.Start();
                doc = CreateDefaultConfigurationStructure(productFamily, mvoEntry, isForCompile);
                methodCallsw.Stop();
                System.Console.WriteLine("[CreateDefaultConfigurationStructure] Takes" + methodCallsw.LastData);
                AppendDefaultRadioStructure2Configuration(doc, mvoEntry);

                IBLDocument docReturn = doc;

                IRecSet genSettingSet = docReturn.Root.GetRecSetOfTopLevel("GeneralSettings");
                StringBuilder strMessage = new StringBuilder();
                if (genSettingSet == null || (genSettingSet as IRecSetInternal).DefRecord == null
                    || (genSettingSet as IRecSetInternal).DefRecord.Children == null)
                {
                    strMessage.AppendLine("After CreateStructureOfRadioAndConfiguration, GeneralSettings structure incorrect.");
                    LogManager.GetLogger("Exception_Logger").Error(strMessage.ToString());
                }
                else if ((genSettingSet as IRecSetInternal).DefRecord.Children.Length == 0)
                {
                    strMessage.AppendLine("After CreateStructureOfRadioAndConfiguration, GeneralSettings.DefRecord has no Children. ");
                    strMessage.AppendFormat(CultureInfo.InvariantCulture, "Doc hash: '{0}'. DefRecord hash: '{1}'", doc.GetHashCode(), (genSettingSet as IRecSetInternal).DefRecord.GetHashCode());

                    string exceptionInfo = strMessage.ToString();
                    LogManager.GetLogger("Exception_Logger").Error(exceptionInfo);
                }
                return docReturn;
            }
            catch
            {
                if (doc != null)
                {
                    doc.Dispose();
                    doc = null;
                }
                throw;
            }
        }

        /// <summary>
        /// Create a list including all config sets and radio sets 
        /// who have the specified productFamily and all key field definitaion are valid
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public static IBLDocument TestApplyMVOForCompile(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            PACType pacType = productFamily.Convert();
            IBLDocument doc = BLLoaderFactory.Instance(pacType).GenerateDefaultConfiguration(productFamily, null);

            doc = AppendDefaultRadioRecord2Configuration(doc, mvoEntry);

            IBLDocument docMVOApplied = MVOHandlerFactory.Instance(pacType).ApplyMVO(doc, mvoEntry, ActionTypes.SetIntoFlex);

            DocumentFactorySingleTon.Factory.BeginConstructDocument(docMVOApplied);
            return docMVOApplied;
        }

        /// <summary>
        /// Retrieve a list of WMTS Set Name from BL
        /// </summary>
        /// <param name="pacType"></param>
        /// <returns></returns>
        public static List<string> RetreiveSetsList(PACType pacType)
        {
            return BLLoaderFactory.Instance(pacType).RetrieveSharedSetList(pacType);
        }

        /// <summary>
        /// For Platform level decompile process, will get all device dependent setting from PBA
        /// But when addding a new radio, there while no PBA, then need set all field to default values(what BL wants)
        /// This API is reserved for igore PBA reading.
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="mvoEntry"></param>
        /// <param name="isForCompile"></param>
        /// <returns></returns>
        public static IBLDocument CreateDefaultConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry, bool isForCompile)
        {
            return BLLoaderFactory.Instance(productFamily.Convert()).GenerateDefaultConfigurationStructure(productFamily, mvoEntry, isForCompile);
        }

        /// <summary>
        /// Create a full doc with max records and options, the parameter only contain product family
        /// and region because the returned model is just for code check to help product extensions
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public static IBLDocument CreateMaxConfiguration(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            return BLLoaderFactory.Instance(productFamily.Convert()).GenerateDefaultConfiguration(productFamily, mvoEntry, true);
        }

        /// <summary>
        /// Constructor calls this API to set the MVO data into database
        /// When trigger this API, doc must under the action-initiated state, 
        /// means the DocMode_View == doc.DocMode
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public static IBLDocument ApplyMVO(IBLDocument doc, MVOEntry mvoEntry, ActionTypes actionType = ActionTypes.SetIntoDataBase)
        {
            if (doc.DocMode == DocMode.DocMode_Edit)
            {
                throw new ArgumentException();
            }
            PACType pacType = doc.ProductLine.Convert();
            BLLoaderFactory.Instance(pacType).AppendVirtualRadionInfoStructure(doc, mvoEntry);
            return MVOHandlerFactory.Instance(pacType).ApplyMVO(doc, mvoEntry, actionType);
        }


        /// <summary>
        /// Get all PCI related fields name.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="mvo"></param>
        /// <returns></returns>
        public static List<string> GetPCIFields(IBLDocument doc, MVOEntry mvo)
        {
            return MVOHandlerFactory.Instance(doc.ProductLine.Convert()).GetPCIFields(doc, mvo);
        }

        /// <summary>
        /// Gets the pci fields by firmware.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="mvo">The MVO.</param>
        /// <param name="firmwareVersion">The firmware version.</param>
        /// <returns></returns>
        public static List<KeyValuePair<string, bool>> GetPCIFieldsByFirmware(IBLDocument doc, MVOEntry mvo, string firmwareVersion)
        {
            return MVOHandlerFactory.Instance(doc.ProductLine.Convert()).GetPCIFieldsByFirmware(doc, mvo, firmwareVersion);
        }

        /// <summary>
        /// To apply MVO for Edit Configuration, this will be used in loading document procedure
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="recSet"></param>
        /// <returns></returns>
        public static IRecSet ApplyMVORecSet(PACType pacType, IRecSet recSet, MVOEntry mvo)
        {
            return MVOHandlerFactory.Instance(pacType).ApplyMVORecSet(recSet, mvo, ActionTypes.SetIntoDataBase);
        }

        /// <summary>
        /// this is used for PC App for setting the value for Properity UI TreeView in leftside
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="version"></param>
        /// <param name="region"></param>
        /// <returns></returns>
        public static IList<string> GetProductIdentifierList(ProductFamily productFamily, BLVersion version, RegionName region)
        {
            return MVOHandlerFactory.Instance(productFamily.Convert()).GetProductIdentifierList(productFamily, version, region);
        }

        /// <summary>
        /// Used to get MTF supported version
        /// </summary>
        /// <param name="productFamily"></param>
        /// <returns></returns>
        public static IList<BLVersion> GetSupportedVersions(ProductFamily productFamily)
        {
            return MVOHandlerFactory.Instance(productFamily.Convert()).GetSupportedVersions(productFamily);
        }

        /// <summary>
        /// used for TestRadio only
        /// whether the model number belongs to Freon group
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="modelNumber"></param>
        /// <returns></returns>
        public static bool IsFreon(ProductFamily productFamily, string modelNumber)
        {
            return MVOHandlerFactory.Instance(productFamily.Convert()).CheckModelNumberInModelGroup(productFamily, modelNumber, "ae_FREON_FOR_Code");
        }

        /// <summary>
        /// Get a list of Repeater Model Numbers by different version and product identifier
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="version"></param>
        /// <param name="productIdentifier"></param>
        /// <param name="region"></param>
        /// <returns></returns>
        public static IList<string> GetModelNumberList(ProductFamily productFamily, BLVersion version, string productIdentifier, RegionName region)
        {
            return MVOHandlerFactory.Instance(productFamily.Convert()).GetModelNumberList(productFamily, version, productIdentifier, region);
        }

        /// <summary>
        /// Get a list of available options by different radio version, model number and region 
        /// this is used for PC App for setting the value for Properity UI TreeView in leftside
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="version"></param>
        /// <param name="modelNumber"></param>
        /// <param name="region"></param>
        /// <returns></returns>
        public static List<HOption> GetAvailableOptions(ProductFamily productFamily, BLVersion version, string modelNumber, RegionName region)
        {
            PACType pacType = productFamily.Convert();
            MVOEntry mvoEntry = new MVOEntry() { Productfamily = productFamily, Version = version, ModelNumber = modelNumber, Region = region };
            return MVOHandlerFactory.Instance(pacType).GetAvailableOptions(mvoEntry);
        }

        /// <summary>
        /// Gets the options field name.
        /// </summary>
        /// <param name="modelNumber">The model number.</param>
        /// <param name="flashCode">The flash code.</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetOptionsFieldName(string modelNumber, string flashCode)
        {
            return MVOHandlerFactory.Instance(PACType.Unknown).GetOptionsFieldName(modelNumber, flashCode);
        }

        /// <summary>
        /// Gets the available features list.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <returns></returns>
        public static List<HOption> GetAvailableFeatureList(MVOEntry mvoEntry)
        {
            return MVOHandlerFactory.Instance(mvoEntry.Productfamily.Convert()).GetAvailableFeatureList(mvoEntry);
        }

        /// <summary>
        /// To get a list of Part number by categary based on product family, subfamily/product type, 
        /// model number and option list. This is for upgrade,so the partnumber list must be part of the uel options.
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="version"></param>
        /// <param name="modelNumber"></param>
        /// <param name="region"></param>
        /// <param name="devInfo"></param>
        /// <returns></returns>
        public static List<HOption> GetAvailableFeatureList(ProductFamily productFamily, BLVersion version,
            string modelNumber, RegionName region, DeviceInfo devInfo)
        {
            PACType pacType = productFamily.Convert();
            MVOEntry mvoEntry = new MVOEntry() { Productfamily = productFamily, Version = version,
                ModelNumber = modelNumber, Region = region };
            return MVOHandlerFactory.Instance(pacType).GetAvailableFeatureList(mvoEntry, devInfo);
        }

        /// <summary>
        /// Get sets full path by specified PAC
        /// </summary>
        /// <param name="pacType"></param>
        /// <returns>Returns sets full path</returns>
        public static IDictionary<string, string> GetSetFullPath(PACType pacType)
        {
            return BLLoaderFactory.Instance(pacType).GetSetFullPath();
        }
        #region Methods for BL Test APP
        /// <summary>
        /// used by BL Test PC App
        /// Parameter pacType is needed, because WMTS/Provisioning used the same DB instance
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="setName"></param>
        /// <returns></returns>
        public static IList<ConsMethodInfo> RetrievePerSetDepMethodInfo(PACType pacType, string setName)
        {
            return BLLoaderFactory.LoaderForTestInstance(pacType).RetrievePerSetDepMethodInfo(setName);
        }
        /// <summary>
        /// Acquire all new set constraintData
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="setName"></param>
        /// <returns></returns>
        public static IList<string> RetrieveSplitLogicData(PACType pacType, string setName)
        {
            return BLLoaderFactory.LoaderForTestInstance(pacType).RetrieveSplitLogicMethodInfo(setName);
        }

        public static ConsMethodInfo GetConsMethodInfo(string TestClass, string TestConstraint, PACType _PacType)
        {
            return BLLoaderFactory.LoaderForTestInstance(_PacType).GetConsMethodInfo(TestClass, TestConstraint);
        }

        /// <summary>
        /// used by BL Test PC
        /// TestClass -> TestName -> list<Constraints>
        /// </summary>
        /// <param name="_PACType"></param>
        /// <returns></returns>
        public static IDictionary<string, IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>>> GetConstraintMap(PACType _PACType)
        {
            return BLLoaderFactory.LoaderForTestInstance(_PACType).GetConstraintMap();
        }
        #endregion

        /// <summary>
        /// Get the Validation information list
        /// </summary>
        public static string RetreiveErrorMessages()
        {
            return MemoryErrorLog.Instance.RetrieveErrorMessage();
        }

        #region Compile_Decompile
        /// <summary>
        /// Compile
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static PbaObject Compile(IBLDocument doc, bool runSpellCheck = true)
        {
            return CompileServiceSingleton.Instance.Compile(doc, null, runSpellCheck);
        }

        /// <summary>
        /// Decompile
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="pba"></param>
        /// <param name="devInfo"></param>
        /// <returns></returns>
        public static IBLDocument Decompile(IBLDocument doc, PbaObject pba, DeviceInfo devInfo)
        {
            DocumentFactorySingleTon.Factory.BeginConstructDocument(doc); // TestODT Decompile need open
            IBLDocument tmpDoc = CompileServiceSingleton.Instance.Decompile(doc, pba, devInfo);
            if (!tmpDoc.IsEditMode)
            {
                DocumentFactorySingleTon.Factory.BeginEditDocument(tmpDoc);
            }
            return tmpDoc;
        }

        #region Only used by WMTS
        /// <summary>
        /// Convert PBA 2 a string content of Codeplug.xml format
        /// </summary>
        /// <param name="pba"></param>
        /// <returns></returns>
        public static string ConvertPBA2XML(PbaObject pba, ProductFamily productFamily, DeviceInfo devInfo)
        {
            return CompileServiceSingleton.Instance.ConvertPBA2XML(pba, productFamily, devInfo);
        }
        #endregion

        /// <summary>
        /// Invoke by Constructor's SpellCheck
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static SpellCheckResult SpellCheck(IBLDocument doc)
        {
            return CompileServiceSingleton.Instance.SpellCheck(doc);
        }

        /// <summary>
        /// This is for validation screen in WMTS to populate Validation fields under 3 categories CodePlug Info and PBA Info and Device Info
        /// as per PM/PD requests
        /// </summary>
        /// <param name="ValidationInforList"></param>
        /// <param name="productFamily"></param>
        /// <param name="Pba"></param>
        /// <param name="devInfo"></param>
        /// <returns></returns>
        public static List<ValidationFieldsItem> PopulateValidationFields(List<ValidationInformation> ValidationInforList,
            ProductFamily productFamily, PbaObject Pba, DeviceInfo devInfo)
        {
            return CompileServiceSingleton.Instance.PopulateValidationFields(
                ValidationInforList, productFamily, Pba, devInfo);
        }
        #endregion

        public static List<DataBlockType> GetDataBlockTypeList(ProductFamily productFamily, BLVersion blVersion)
        {
            return CompileServiceSingleton.Instance.GetDataBlockTypeList(productFamily, blVersion);
        }

        /// <summary>
        /// this method is used while adding new radio
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="pba"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static List<ICPFieldData> ExtractFieldValueFromPBA(ProductFamily productFamily, PbaObject pba, string fieldName, DeviceInfo devInfo)
        {
            return CompileServiceSingleton.Instance.ExtractFieldValueFromPBA(productFamily, pba, fieldName, devInfo);
        }

        /// <summary>
        /// Generate Mvo entry from pba , productFamily, devInfo.
        /// </summary>
        /// <param name="pba"></param>
        /// <param name="productFamily"></param>
        /// <param name="devInfo"></param>
        /// <returns></returns>
        public static MVOEntry GenerateMVOEntryFromPBA(PbaObject pba, ProductFamily productFamily, DeviceInfo devInfo)
        {
            return CompileServiceSingleton.Instance.GenerateMVOEntryFromPBA(pba, productFamily, devInfo);
        }

        #region Only used by WMTS/RM
        /// <summary>
        /// To Compile with existing PBA when Delta solution is in place
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="original_Pba"></param>
        /// <returns></returns>
        public static PbaObject Compile(ICPDocument doc, PbaObject original_Pba, DeviceInfo original_DeviceInfo)
        {
            return CompileServiceSingleton.Instance.Compile(doc, original_Pba, original_DeviceInfo);
        }

        /// <summary>
        /// Some product won't have SCDO found info from BL, need extract their MVO info from BlockData?
        /// SVCManger will need do it from Codeplug.xml
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="pba"></param>
        /// <param name="devInfo"></param>
        /// <returns></returns>
        public static ICPDocument Decompile(ProductFamily productFamily, PbaObject pba, DeviceInfo devInfo)
        {
            return CompileServiceSingleton.Instance.Decompile(productFamily, pba, devInfo);
        }

        #endregion

        /// <summary>
        /// Retrieve a default Document of set (Default DBNode object)
        /// </summary>
        /// <returns></returns>
        public static DBNode GetStructureHeader(PACType pacType, string setName)
        {
            return BLLoaderFactory.Instance(pacType).GetStructureHeader(setName);
        }

        /// <summary>
        /// Radio and Configuration are Co-operation two methods because the GeneralSettings, AccountPassWord, GPS are Configigurational but
        /// SystemRole/ConfirmationTone/ConventionalPresetAndScanningParameter/MDC/NW are radio's, but there are some method between them, so they are
        /// Co-operation
        /// Radio_Operation:
        /// SystemRole
        /// ConfirmationTone
        /// MDCTelephone
        /// NetWork
        /// ConventionalPresetAndScanningParameter
        /// ===========================================
        /// Configuration_Operation:
        /// GeneralSettings
        /// AccountPassword
        /// GPS
        /// </summary>
        /// <param name="docOfConfig"></param>
        /// <returns></returns>
        public static IBLDocument AppendDefaultRadioStructure2Configuration(IBLDocument docOfConfig, MVOEntry mvoEntry)
        {
            if (docOfConfig.DocMode == DocMode.DocMode_Edit)
            {
                throw new ArgumentException();
            }
            return BLLoaderFactory.Instance(docOfConfig.ProductLine.Convert()).AppendDefaultRadioStructure2Configuration(docOfConfig, mvoEntry);
        }

        /// <summary>
        /// Radio and Configuration are Co-operation two methods because the GeneralSettings, AccountPassWord, GPS are Configigurational but
        /// SystemRole/ConfirmationTone/ConventionalPresetAndScanningParameter/MDC/NW are radio's, but there are some method between them, so they are
        /// Co-operation
        /// 
        /// 
        /// In Copy Signalling and Data Options, GeneralSettings, GPS, AccPwd need re create, the branding need clean up, which is impossible because it is bl side
        /// </summary>
        /// <param name="docOfConfig"></param>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public static IBLDocument AppendDefaultRadioRecord2Configuration(IBLDocument docOfConfig, MVOEntry mvoEntry)
        {
            if (docOfConfig.DocMode == DocMode.DocMode_Edit)
            {
                throw new ArgumentException();
            }

            PACType pacType = docOfConfig.ProductLine.Convert();
            // Append configuration part
            BLLoaderFactory.Instance(pacType).AppendDefaultRadioRecord2Configuration(docOfConfig, mvoEntry);

            //SVNManager need to compare block size, so version field is needed, in the Editmodel, it will cause ERR100102 exception because new inserted DBNode DBRecord is null, it should break
            // Transport data between radio
            RadioDataOperation.RadioDataTransporter.CreateInstance(pacType).UpdateVersionAndTimingFieldsOfRadio_WhileNewDefault(docOfConfig);
            return docOfConfig;
        }

        /// <summary>
        /// This is used for WMTS to export TXT file
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="records"></param>
        /// <returns></returns>
        public static Dictionary<IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(PACType pacType, IList<IRecord> records)
        {
            if (records == null || records.Count == 0)
            {
                return new Dictionary<IRecord, OptionsCollection>();
            }
            return MVOHandlerFactory.Instance(pacType).EvalutationMinimumOptionPerRecord(records);
        }

        /// <summary>
        /// used by WMTS Sync
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="mismatchedOptionIds"></param>
        /// <returns></returns>
        public static List<string> GetMessageForMismatchedOptions(IBLDocument doc, List<ASTRO_OptionIDs> mismatchedOptionIds)
        {
            if (mismatchedOptionIds == null || mismatchedOptionIds.Count == 0)
            {
                return new List<string>();
            }

            if (doc.DocMode == DocMode.DocMode_Edit)
            {
                throw new ArgumentException();
            }

            return MVOHandlerFactory.Instance(doc.ProductLine.Convert()).GetMessageForMismatchedOptions(doc, mismatchedOptionIds);
        }

        /// <summary>
        /// Retrieve the dirty mandantory set
        /// </summary>
        /// <param name="pacType"></param>
        /// <returns></returns>
        public static List<string> RetrieveMandantorySets(PACType pacType)
        {
            return BLLoaderFactory.Instance(pacType).RetrieveMandantorySets();
        }

        /// <summary>
        /// Get the mandantory field need to report
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="records"></param>
        /// <returns></returns>
        public static List<IField> RetrieveMandantoryFields(PACType pacType, List<IRecord> records)
        {
            return BLLoaderFactory.Instance(pacType).RetrieveMandantoryFields(records);
        }

        /// <summary>
        /// used for WMTS and RM for importing PBA codeplug
        /// retrieve depend sets of specified set
        /// </summary>
        /// <param name="setNameLst"></param>
        /// <returns></returns>
        public static Dictionary<string, List<string>> RetrieveDependSets(PACType curPac, List<string> setNameLst)
        {
            if (setNameLst == null || setNameLst.Count == 0)
            {
                return null;
            }
            return BLLoaderFactory.Instance(curPac).RetrieveDependSets(setNameLst);
        }

        #region Record_Type Define

        /// <summary>
        /// Retrieve set's type field according to set name
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public static string RetrieveTypeField(string setName, PACType curPac)
        {
            if (string.IsNullOrEmpty(setName))
            {
                return string.Empty;
            }
            return BLLoaderFactory.Instance(curPac).RetrieveTypeField(setName);
        }

        /// <summary>
        /// Get Available weak type of top set,
        /// create the structure of whole target DOC with all child sets created with DefRecord
        /// 
        /// Be caution, if bNeedPrecheck is set to True, then when returned type array is empty, means there is no suitable type found.
        /// Otherwise, it will return all the possible weak types.
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public static KeyValuePair<string, IList<string>> GetTypesOfTopSetInSetMode(string setName, PACType pacType, bool bNeedPrecheck = false)
        {
            using (IBLDocument docTarget = CreateDefStructureOfSet(OperationFactory.Instance.GetTopSetName(pacType, setName), pacType))
            {
                List<string> lstSetNames = new List<string>();
                lstSetNames.Add(setName);
                IRecSet recsetWeak = null;
                using (FindSpecifiedRecSetsVisitor conVisitor = new FindSpecifiedRecSetsVisitor(lstSetNames))
                {
                    docTarget.Root.AcceptStructureOnly(conVisitor);
                    recsetWeak = conVisitor.BLRecsets[0];
                }
                return recsetWeak.GetAvailableWeakTypes(bNeedPrecheck);
            }
        }

        #endregion Record_Type Define

        /// <summary>
        /// Get the set configuration from the target document
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="setNames"></param>
        /// <returns></returns>
        public static List<IRecSet> FindRecSetByName(IBLDocument doc, List<string> setNames)
        {
            using (FindSpecifiedRecSetsVisitor conVisitor = new FindSpecifiedRecSetsVisitor(setNames))
            {
                doc.Root.AcceptStructureOnly(conVisitor);
                return conVisitor.BLRecsets;
            }
        }
        #region Only used by WMTS/RM
        public static string GetBlockNameByType(ProductFamily productFamily, PbaObject pba, int BlockType)
        {
            return CompileServiceSingleton.Instance.GetBlockNameByType(productFamily, pba, BlockType);
        }

        public static List<string> GetSynchronizationBlockList(ProductFamily productFamily, PbaObject pba, string blockName)
        {
            return CompileServiceSingleton.Instance.GetSynchronizationBlockList(productFamily, pba, blockName);
        }


        public static ICPFieldData GeneralGetFieldValueFromBlockData(byte[] block, string fieldName, ProductFamily productFamily, string CPLayoutVersion)
        {
            int Blockoffset = 0;
            return CompileServiceSingleton.Instance.GetFieldValueFromBlockData(block, fieldName, Blockoffset, productFamily, CPLayoutVersion);
        }

        public static ICPFieldData GetFieldValueFromBlockData(byte[] block, string fieldName, int Blockoffset, ProductFamily productFamily, string CPLayoutVersion)
        {
            return CompileServiceSingleton.Instance.GetFieldValueFromBlockData(block, fieldName, Blockoffset, productFamily, CPLayoutVersion);
        }

        public static byte[] GetBlockDataFromFieldList(List<KeyValuePair<string, object>> FieldList, ProductFamily productFamily,
            string CPLayoutVersion)
        {
            return CompileServiceSingleton.Instance.GetBlockDataFromFieldList(FieldList, productFamily, CPLayoutVersion);
        }
        #endregion

        /// <summary>
        /// retrieve MVOEntry object from Doc's Configuration set
        /// because the MVOEntry shouldn't not be saved to mdf
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc)
        {
            return MVOHandlerFactory.Instance(doc.ProductLine.Convert()).GetMVOEntryFromBLDocument(doc);
        }

        /// <summary>
        /// to fill the missing configuration records
        /// This is used for WMTS radio reorder case to make it support Channel/Channel  Alias/Channel Generic Item
        /// </summary>
        /// <param name="config"></param>
        /// <param name="productFamily"></param>
        /// <param name="mvo"></param>
        /// <param name="actionType"></param>
        /// <returns></returns>
        public static UpdatedData FillMissedConfigurationRecords(Configuration config, ProductFamily productFamily, MVOEntry mvo,
            ActionTypes actionType)
        {
            return BLLoaderFactory.Instance(productFamily.Convert()).FillMissedConfigurationRecords(config, productFamily, mvo, actionType);
        }

        public static object GetFieldCPValueFromBLDocument(IBLDocument Doc, string FieldPath)
        {
            return CompileServiceSingleton.Instance.GetFieldCPValueFromBLDocument(Doc, FieldPath);
        }

        /// <summary>
        /// Used by Test APP
        /// based on mvo get FPS enabled field name
        /// </summary>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public static List<string> GetFPSFieldsName(PACType pacType, MVOEntry mvoEntry, BLVersion codeplugVersion)
        {
            return MVOHandlerFactory.Instance(pacType).GetFPSFieldsName(mvoEntry, codeplugVersion);
        }

        /// <summary>
        /// Get FPS enabled options list
        /// </summary>
        /// <param name="mvoEntry"></param>
        /// <param name="fpsFieldsValue"></param>
        /// <returns></returns>
        public static List<HOption> GetFPSEnabledOptions(PACType pacType, MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue)
        {
            return MVOHandlerFactory.Instance(pacType).GetFPSEnabledOptions(mvoEntry, fpsFieldsValue);
        }
        public static DeviceInfo GenerateDeviceInfofromBLDocument(IBLDocument doc)
        {
            return RFHandlerFactory.Instance().GetCMDBLLLogicManager(doc.ProductLine.Convert()).GenerateDeviceInfofromBLDocument(doc);
        }

        /// <summary>
        /// Get the processor
        /// </summary>
        /// <param name="productFamily"></param>
        /// <returns></returns>
        public static bool RequirePBAUnpackProcess(ProductFamily productFamily)
        {
            return RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert()).RequireUnpackCodeplug(productFamily);
        }

        /// <summary>
        /// Get the processor
        /// </summary>
        /// <param name="productFamily"></param>
        /// <returns></returns>
        public static bool RequirePBAPackProcess(ProductFamily productFamily)
        {
            return RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert()).RequirePackCodeplug(productFamily);
        }

        /// <summary>
        /// Get the processor
        /// </summary>
        /// <param name="productFamily"></param>
        /// <returns></returns>
        public static void ProcessNotRequireUnpackCodeplug(ResultOfImportPBA result, PbaObject pba, ProductFamily productFamily,
            KeyValuePair<Radio, Codeplug>? EMRadioOnServer)
        {
            RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert()).ProcessNotRequireUnpackCodeplug(result, pba, productFamily, EMRadioOnServer);
        }

        public static IBLDocument CloneDocument(IBLDocument srcDoc)
        {
            return DocumentFactorySingleTon.Factory.CloneDocument(srcDoc);
        }

        /// <summary>
        /// Application licenses to used by Product specific logic, eg: Eclipse.
        /// </summary>
        /// <param name="appLicensesID"></param>
        public static void SetApplicationLicenses(IList<string> appLicensesID)
        {
            HostApplicationHandlerSingleton.SetApplicationLicenses(appLicensesID);
        }

        /// <summary>
        /// Gets the dynamic block list.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        public static List<KeyValuePair<int, KeyValuePair<int, int>>> GetDynamicBlockSizeList(ProductFamily productFamily, string version)
        {
            return CompileServiceSingleton.Instance.GetDynamicBlockSizeList(productFamily, version);
        }

        /// <summary>
        /// get MTF File
        /// </summary>
        /// <param name="field"></param>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public static MTFData GetFieldDescByMVO(IField field, MVOEntry mvoEntry)
        {
            PACType pacType = mvoEntry.Productfamily.Convert();
            //Retrieve MTF
            Dictionary<string, string> tableDesc = new Dictionary<string, string>();
            tableDesc.Add(field.RecSet.Name, field.Name);
            string key = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", field.RecSet.Name, field.Name);

            return MVOHandlerFactory.Instance(pacType).GetMTFData(tableDesc, mvoEntry)[key];
        }

        public static IBLDocument CreateDefaultFullDocument(ProductFamily productFamily, MVOEntry mvoEntry, bool forTest = false)
        {
            PACType pacType = productFamily.Convert();
            IBLDocument doc = BLLoaderFactory.Instance(pacType).GenerateDefaultConfigurationStructure(productFamily, mvoEntry);
            // Append default record to radio and configuraiton
            doc = AppendDefaultRadioRecord2Configuration(doc, mvoEntry);

            MVOEntry docMvo = MVOHandlerFactory.Instance(productFamily.Convert()).GetMVOEntryFromBLDocument(doc);
            if (!forTest && IsDifferent(mvoEntry, docMvo))
            {
                var exceptionInfo = "Generated configuration's MVO is different with the input MVO";
                LogManager.GetLogger("Constructor_Logger").Error(exceptionInfo);
            }
            IBLDocument docMVOApplied = MVOHandlerFactory.Instance(pacType).ApplyMVO(doc, docMvo, ActionTypes.SetIntoDataBase);

            DocumentFactorySingleTon.Factory.BeginConstructDocument(docMVOApplied);
            return docMVOApplied;
        }

        /// <summary>
        /// Determines whether [is different] [the specified mvo entry].
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <param name="newMVOEntry">The new MVO entry.</param>
        /// <returns>
        ///   <c>true</c> if [is different] [the specified mvo entry]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsDifferent(MVOEntry mvoEntry, MVOEntry newMVOEntry)
        {
            return !MVOEntry.IsEqual(mvoEntry, newMVOEntry);
        }
    }
}
