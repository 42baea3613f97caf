/*
 * Most calls on this facade are forwarded to one of four shared back-end objects. The compile
 * integration handles PBA import and export, spell checks, field resets and prepack handlers. The
 * radio data handler builds EM radios and documents. The MVO provider answers version, model and
 * option queries. The operation factory instance is cast to a narrower interface at each call for
 * package analysis, compiling and mandatory sets. Only the ASTRO25 version gate, the password
 * hashing and the compile-to-xPBA path do their own work. The instance keeps no data of its own
 * beyond the back-end references captured in its fields when it is constructed.
 */
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using RMCBLL.Interfaces;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.GenericModel;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.CommonUtil;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.Operations;
using BL.Operations.Interfaces;
using BL.Operations.Utility;
using System.Xml.Serialization;
using BL.Constructor.Interface;
using Pritatro.Common.CommonLib;
using BL.Utility;
using PCR.RadioFeatures.Utility;
using BL.RadioDataHandler.Interface;
using GenerateXPBAPrefix = Pritatro.Common.CommonLib.CombineTool;

namespace RMCBLL
{
    class FeatureOperations : IFeatureOperations
    {
        /// <summary>
        /// Returns the compile integration's import result unchanged; no checks are made on pba,
        /// deviceInfo or importPara here.
        /// </summary>
        public ResultOfImportPBA ImportPBA(PbaObject pba, DeviceInfo deviceInfo, ImportParameter importPara)
        {
            return compileIntegration.ImportPBA(pba, deviceInfo, importPara);
        }

        public ResultOfImportPBA ImportPBAWithDocument(PbaObject pba, DeviceInfo deviceInfo, ImportParameter importPara)
        {
            return compileIntegration.ImportPBAWithDocument(pba, deviceInfo, importPara);
        }

        /// <summary>
        /// When the caller omits EMRadio, the default KeyValuePair value is passed on as is, so the
        /// compile integration must cope with a pair whose key and value are default.
        /// </summary>
        public Configuration CreateConfigurationColumn(IBLDocument UnpackedDoc, DocChangedLog changedLog, ProductFamily productFamily, KeyValuePair<Radio, Codeplug> EMRadio = default(KeyValuePair<Radio, Codeplug>))
        {
            return  compileIntegration.CreateConfigurationColumn(UnpackedDoc, changedLog, productFamily, EMRadio);
        }

        public ResultOfExportPBA ExportPBA(Configuration config, DeviceInfo deviceInfo, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler handler, byte[] provTables)
        {
            return compileIntegration.ExportPBA(config, deviceInfo, EMRadioOnServer, handler, provTables);
        }


        /// <summary>
        /// Spell checks a live document, while the overload below checks a stored Configuration and
        /// also takes the application option list; both results come straight from the compile
        /// integration.
        /// </summary>
        public SpellCheckResult SpellCheck(IBLDocument doc, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler handler)
        {
            return compileIntegration.SpellCheck(doc, EMRadioOnServer, handler);
        }

        public SpellCheckResult SpellCheck(Configuration config, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler handler, IList<string> appOptions)
        {
            return compileIntegration.SpellCheck(config, EMRadioOnServer, handler, appOptions);
        }


        /// <summary>
        /// Cloning goes through the internal utility class rather than the compile integration, so
        /// it does not depend on the fields below.
        /// </summary>
        public IBLDocument CloneDocument(IBLDocument srcDoc)
        {
            return BLOperationInternalUtilitiy.CloneDocument(srcDoc);
        }

        /// <summary>
        /// Runs the prepack handler on the given document in place; nothing is returned.
        /// </summary>
        public void RunPrePackHandler(IBLDocument doc, PrepackData data, PACType pacType)
        {
            compileIntegration.RunPrePackHandler(doc, data, pacType);
        }

        /// <summary>
        /// These three references are read from the singletons once, when this object is
        /// constructed, and every forwarding method below that uses them shares the same back-end
        /// objects.
        /// </summary>
        private IMVOProvider mvoProvider = MVOProvider.SingleInstance;
        private IRadioData_Operations radioDataHandler = RadioData_Operations.SingleInstance;
        private ICompileIntegration compileIntegration = BL.Operations.CompileIntegration.SingleInstance;

        /// <summary>
        /// One factory object serves several roles: callers cast it to IPackageOperation,
        /// ICompileOperation or IConstructorOperations. A cast throws InvalidCastException if the
        /// instance lacks that interface.
        /// </summary>
        IOperations BLOperation = OperationFactory.Instance;

        public BL.Compile.Interface.DataContract.ResetFieldResult ResetFieldByMVO(IField field, Pritatro.CommonCPS.Server.EntityModel.MVOEntry mvoEntry)
        {
            return compileIntegration.ResetFieldByMVO(field, mvoEntry);
        }

        public BL.Compile.Interface.DataContract.ResetFieldResult ResetField2DefaultByMVO(IField field, MVOEntry mvoEntry)
        {
            return compileIntegration.ResetFieldByMVO(field, mvoEntry);
        }

        /// <summary>
        /// Passes the value through as an object; any type conversion or validation is up to the
        /// compile integration.
        /// </summary>
        public BL.Compile.Interface.DataContract.ResetFieldResult SetFieldValue(IField field, object defValue)
        {
            return compileIntegration.SetFieldValue(field, defValue);
        }

        public bool IsSupportedCPVersion(ProductFamily productFamily, string cpV)
        {
            return compileIntegration.IsSupportedCPVersion(productFamily, cpV);
        }

        /// <summary>
        /// The handler's result is dereferenced directly, so a null result from
        /// GetMVOEntryFromRadio raises NullReferenceException here rather than returning null.
        /// </summary>
        public Pritatro.CommonCPS.Server.EntityModel.MVOEntry GetMVOEntryFromRadio(KeyValuePair<Radio, Codeplug> EMRadio)
        {
            return RadioData_Operations.SingleInstance.GetMVOEntryFromRadio(EMRadio).MvoEntry;
        }

        public KeyValuePair<Radio, Codeplug> GenerateNewEMRadioByAnotherRadio(KeyValuePair<Radio, Codeplug> selectEmRadio)
        {
            return radioDataHandler.GenerateNewEMRadioByAnotherRadio(selectEmRadio);
        }

        public KeyValuePair<Radio,Codeplug> GenerateDefaultEMRadioByMVO(SelectMVOArguments selectMVOArguments,ProductFamily productFamily)
        {
            return radioDataHandler.GenerateDefaultEMRadioByMVO(selectMVOArguments, productFamily);
        }
        /// <summary>
        /// The public name differs from the handler method: it builds the full document from the
        /// configuration's database node together with the radio to load.
        /// </summary>
        public IBLDocument GetBusinessModelOfConfigurationFromRadio(Configuration config, RadioWithMismatchOptions radioToLoad)
        {
            return radioDataHandler.GetFullDocument_FromDBNodeAndRadio(config, radioToLoad);
        }

        public IBLDocument GetDocumentForOnlyRadioNode(KeyValuePair<Radio, Codeplug> radio, ProductFamily _ProductFamily, IList<string> appOptions)
        {
            return radioDataHandler.GetDocumentForOnlyRadioNode(radio, _ProductFamily, appOptions);
        }

        public void LoadRadioIntoDocument(IBLDocument doc, KeyValuePair<Radio, Codeplug> emRadio, IList<string> appOptions)
        {
            radioDataHandler.LoadRadioIntoDocument(doc, emRadio, appOptions);
        }

        /// <summary>
        /// Uses the same lookup as GetMVOEntryFromRadio and returns only the Options list of that
        /// entry.
        /// </summary>
        public List<HOption> GetRadioOptionsWithPCI(KeyValuePair<Radio, Codeplug> EMRadio)
        {
            return RadioData_Operations.SingleInstance.GetMVOEntryFromRadio(EMRadio).MvoEntry.Options;
        }

        public IList<Pritatro.CommonCPS.Server.EntityModel.BLVersion> GetSupportedVersions(ProductFamily productFamily)
        {
            return mvoProvider.GetSupportedVersions(productFamily);
        }

        public bool IsFreon(ProductFamily productFamily, string modelNumber)
        {
            return mvoProvider.IsFreon(productFamily, modelNumber);
        }

        public IList<string> GetProductIdentifierList(ProductFamily productFamily, BLVersion version, RegionName region)
        {
            return mvoProvider.GetProductIdentifierList(productFamily, version, region);
        }

        public IList<string> GetModelNumberList(ProductFamily productFamily, BLVersion version, string productIdentifier, RegionName region)
        {
            return mvoProvider.GetModelNumberList(productFamily, version, productIdentifier, region);
        }

        public OptionsCollection GetAvailableOptionsCollection(ProductFamily productFamily, BLVersion version, string modelNumber, RegionName region, DeviceInfo devInfo)
        {
            return mvoProvider.GetAvailableOptionsCollection(productFamily, version, modelNumber, region, devInfo);
        }

        public OptionsCollection GetOptionsCollection(ProductFamily productFamily, string serializedOptions)
        {
            return mvoProvider.GetOptionsCollection(productFamily, serializedOptions);
        }
        public void SetApplicationLicenses(IList<string> appLicensesID)
        {
            mvoProvider.SetApplicationLicenses(appLicensesID);
        }

        /// <summary>
        /// The mismatch calculation is delegated to the MVO provider, which receives the PAC type
        /// along with the argument object.
        /// </summary>
        public List<RadioFeatureSet> CaculateMismatch(OptionMismatchCheckArg arg, PACType pacType)
        {
            return mvoProvider.CaculateMismatch(arg, pacType);
        }

        public List<int> GetConfigurationOptions(IBLDocument doc)
        {
            return mvoProvider.GetConfigurationOptions(doc);
        }

        /// <summary>
        /// Sits beside GetConfigurationOptions; both take a document and return option numbers from
        /// the MVO provider.
        /// </summary>
        public List<int> CalculateConfigurationOptions(IBLDocument doc)
        {
            return mvoProvider.CalculateConfigurationOptions(doc);
        }

        public SyncData GetSyncDataOfConfiguration(Configuration config, ProductFamily productFamily)
        {
            return RadioData_Operations.SingleInstance.GetSyncDataOfConfiguration(config, productFamily);
        }

        /// <summary>
        /// Casts the factory instance to the constructor interface on each call instead of using
        /// the BLOperation field.
        /// </summary>
        public List<string> RetrieveMandantorySets(PACType pacType)
        {
            return ((IConstructorOperations)(OperationFactory.Instance)).RetrieveMandantorySets(pacType);
        }

        /// <summary>
        /// Returns true only for ASTRO25 when the given version is lower than the first supported
        /// version. Every other product family gets false without any lookup.
        /// </summary>
        public bool DoesntSupportDirectlyModifyPba(ProductFamily _productFamily, string Version)
        {
            if (_productFamily == ProductFamily.ASTRO25)
            {
                bool returnValue;
                // Element 0 of the supported list is treated as the lowest version. An empty list
                // therefore makes the indexer below throw instead of returning a result.
                IList<BLVersion> supportedVersions = MVOProvider.SingleInstance.GetSupportedVersions(_productFamily);
                BLVersion lowestVersion = supportedVersions[0];
                BLVersion  current = new BLVersion(Version);
                // Relies on BLVersion's comparison operator. For example, if Version parses to a
                // value below supportedVersions[0], the comparison fails and the method returns
                // true. A version equal to that entry returns false.
                if (current >= lowestVersion)
                {
                    returnValue = false;
                }
                else
                {
                    returnValue = true;
                }
                return returnValue;
            }
            return false;
        }

        /// <summary>
        /// Analyses one package file into a single Package. The overloads below return a list of
        /// packages for one file, or pair each input file with its Package.
        /// </summary>
        public Package AnalysisPackageInfo(PackageFileInfo pkgFile, PACType pacType, PackageType pkgType)
        {
            return ((IPackageOperation)BLOperation).AnalysisPackageInfo(pkgFile, pacType, pkgType);
        }


        public IList<Package> AnalysisListPackageInfo(PackageFileInfo pkgFile, PACType pacType, PackageType pkgType)
        {
            return ((IPackageOperation)BLOperation).AnalysisListPackageInfo(pkgFile, pacType, pkgType);
        }


        public IList<KeyValuePair<PackageFileInfo, Package>> AnalysisListPackageInfo(IList<PackageFileInfo> pkgFileLst, PACType pacType, PackageType pkgType)
        {
            return ((IPackageOperation)BLOperation).AnalysisListPackageInfo(pkgFileLst, pacType, pkgType);
        }



        public PCRKeyData LoadPCRKeysFromDocument(IBLDocument doc)
        {
            return PCRKeyUtil.LoadPCRKeysFromDocument(doc);
        }

        public void UpdatePCRKeysInDocument(IBLDocument doc, PCRKeyData keys)
        {
            PCRKeyUtil.UpdatePCRKeysInDocument(doc, keys);
        }

        /// <summary>
        /// The upgrade result is returned exactly as the radio data handler produces it.
        /// </summary>
        public ResultOfUpgradeCPVersion UpgradeCPVersion(InputOfUpgradeCPVersion inputOfUpgradeVersion)
        {
            ResultOfUpgradeCPVersion result = radioDataHandler.UpgradeCPVersion(inputOfUpgradeVersion);
            return result;
        }

        public MVOEntry GetMVOEntryFromDoc(IBLDocument doc)
        {
            return MVOProvider.SingleInstance.GetMVOEntryFromBLDocument(doc);
        }

        /// <summary>
        /// Returns an empty string, not null, when the password is null or empty or no
        /// PasswordStatus is given. Otherwise the salt and algorithm ID stored in the status select
        /// how the hash is computed.
        /// </summary>
        public string GeneratePasswordHash(string password, PasswordStatus passwordStatus)
        {
            string passwordHash = string.Empty;
            if (!string.IsNullOrEmpty(password) && passwordStatus != null)
            {
                passwordHash = CommonSecurity.ComputeHash(password, passwordStatus.Salt, passwordStatus.AlgorithmID);
            }
            return passwordHash;
        }

        /// <summary>
        /// The password is pulled out of the PBA objects by the compile integration. If none is
        /// found, the result is an empty string.
        /// </summary>
        public string GeneratePasswordHashFromXpbaObjects(DeviceInfo deviceInfo, PbaObject pbaObj)
        {
            string password = compileIntegration.ExtractPasswordFromXPBAObjects(deviceInfo, pbaObj);
            string passwordHash = string.Empty;
            if (!string.IsNullOrEmpty(password))
            {
                // Hashes with no salt and the MD5 algorithm ID, so the result depends only on the
                // extracted password.
                passwordHash = CommonSecurity.ComputeHash(password, null, (uint)CommonSecurity.ENUM_AlgorithmUsed.MD5);
            }
            return passwordHash;
        }

        /// <summary>
        /// Delegates the comparison to CommonSecurity; this method does no hashing of its own.
        /// </summary>
        public bool VerifyPasswordHash(string inputPassword, string passwordHash)
        {
            return CommonSecurity.VerifyPasswordHash(inputPassword, passwordHash);
        }
        /// <summary>
        /// Compiles the document through the factory's compile interface. It hands the compiled
        /// object back through the out parameter and also returns its serialized bytes, so callers
        /// get both forms from one compile.
        /// </summary>
        private byte[] CompileDocToPba(IBLDocument doc, out PbaObject pbaObject,bool runSpellCheck=true)
        {
            pbaObject = ((ICompileOperation)BLOperation).Compile(doc, runSpellCheck);
            return pbaObject.SerializeToBytes();
        }

        /// <summary>
        /// GenerateXPBAPrefix is an alias for CombineTool. Its Encode call combines the serialized
        /// PBA bytes with the device info, while pbaObject still receives the uncompiled-to-bytes
        /// object from CompileDocToPba.
        /// </summary>
        public byte[] CompileDocAndDeviceInfoToXpba(IBLDocument doc,DeviceInfo deviceInfo, out PbaObject pbaObject, bool runSpellCheck = true)
        {
            return GenerateXPBAPrefix.Encode(CompileDocToPba(doc,out pbaObject,runSpellCheck), deviceInfo);
        }

        /// <summary>
        /// Builds the device info from the document through the same internal utility class used by
        /// CloneDocument.
        /// </summary>
        public DeviceInfo GenerateDeviceInfofromBLDocument(IBLDocument doc)
        {
            return BLOperationInternalUtilitiy.GenerateDeviceInfofromBLDocument(doc);
        }
    }
}
