/*
 * Declares the contract between the operations layer and compiling: turning configurations and
 * documents into PBA objects and back, reading and writing radios, spell checking, and PAC-only
 * field, validation and version queries. The CaaS group works from a Configuration or an
 * IBLDocument plus the Radio and Codeplug pair held on the server. The PAC group works from
 * ICPDocument, PbaObject, DeviceInfo and ProductFamily values.
 */
using System.Collections.Generic;
using BL.Compile.Interface;
using BL.Constructor.Interface.Object;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using BL.Compile.Interface.DataContract;

namespace BL.Operations
{
    public interface ICompileIntegration
    {
        #region CaaS

        UpdatedData GenerateBLDocumentFromDBNode(Configuration config, KeyValuePair<Radio, Codeplug> EMRadioOnServer, IList<string> appOptions);
        ResultOfImportPBA ImportPBA(PbaObject pba, DeviceInfo deviceInfo, ImportParameter importPara);
        /// <summary>
        /// Takes the same parameters and returns the same result type as ImportPBA; only the name
        /// tells the two apart.
        /// </summary>
        ResultOfImportPBA ImportPBAWithDocument(PbaObject pba, DeviceInfo deviceInfo, ImportParameter importPara);

        /// <summary>
        /// ExportPBA and WriteRadio take the same five parameters, including a raw provTables byte
        /// array, and both return ResultOfExportPBA.
        /// </summary>
        ResultOfExportPBA ExportPBA(Configuration config, DeviceInfo deviceInfo, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler prepackHandler, byte[] provTables); 
        
        /// <summary>
        /// Unlike the other radio methods, the server-side Radio and Codeplug pair is nullable
        /// here, so a read can be requested without a server record; a password string is also
        /// passed in.
        /// </summary>
        ResultOfImportPBA ReadRadio(PbaObject pba, DeviceInfo deviceInfo, KeyValuePair<Radio, Codeplug>? EMRadioOnServer, string password); 
        ResultOfExportPBA WriteRadio(Configuration config, DeviceInfo deviceInfo, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler prepackHandler, byte[] provTables); 
        SpellCheckResult SpellCheck(Configuration config, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler prepackHandler, IList<string> appOptions);

        /// <summary>
        /// Overload of SpellCheck that starts from an already opened IBLDocument instead of a
        /// Configuration, and takes no application option list.
        /// </summary>
        SpellCheckResult SpellCheck(IBLDocument doc, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler prepackHandler);
        #endregion

        #region Only PAC

        PbaObject Compile(ICPDocument doc, PbaObject original_Pba, DeviceInfo original_DeviceInfo);
        
        ICPDocument Decompile(ProductFamily productFamily, PbaObject pba, DeviceInfo devInfo);
        
        string ExtractPasswordFromXPBAObjects(DeviceInfo deviceInfo, PbaObject pbaObj);
        
        List<ICPFieldData> ExtractFieldValueFromPBA(ProductFamily productFamily, PbaObject pba, string fieldName, DeviceInfo devInfo);

        List<ValidationFieldsItem> PopulateValidationFields(List<ValidationInformation> ValidationInfoList, 
            ProductFamily productFamily, PbaObject Pba, DeviceInfo devInfo);

        void RunPrePackHandler(IBLDocument doc, PrepackData data, PACType pacType);
        
        /// <summary>
        /// The restore inputs arrive as a single InputParamForModifyPba_ForRestoreJob object, and
        /// the modified result is returned as a PbaObject.
        /// </summary>
        Pritatro.Common.Communication.Pba.PbaObject ModifyTargetPbaObject_forRestoreJob(ProductFamily productFamily, PbaObject TargetPba,
            BL.Compile.Interface.Parameters.InputParamForModifyPba_ForRestoreJob inputParameters,
            DeviceInfo devInfo);

        List<DataBlockType> GetDataBlockTypeList(ProductFamily productFamily, BLVersion blVersion);

        /// <summary>
        /// Each entry pairs one int with an inner pair of two ints; the version here is a plain
        /// string, whereas GetDataBlockTypeList takes a BLVersion.
        /// </summary>
        List<KeyValuePair<int, KeyValuePair<int, int>>> GetDynamicBlockSizeList(ProductFamily productFamily, string version);

        /// <summary>
        /// ResetFieldByMVO and SetFieldValue both return ResetFieldResult; the first takes an
        /// MVOEntry, the second a raw object value.
        /// </summary>
        ResetFieldResult ResetFieldByMVO(IField field, MVOEntry mvoEntry);
        ResetFieldResult SetFieldValue(IField field, object defValue);

        bool IsSupportedCPVersion(ProductFamily productFamily, string cpV);
        string GetBaselineCPVersion(ProductFamily productFamily);
        void UpdateField_FromDocToDeviceInfo(IBLDocument doc, DeviceInfo deviceInfo, PACType pACType);

        /// <summary>
        /// EMRadio defaults to default(KeyValuePair&lt;Radio, Codeplug&gt;), so callers that have
        /// no server radio can leave it out.
        /// </summary>
        Configuration CreateConfigurationColumn(IBLDocument UnpackedDoc, DocChangedLog changedLog, ProductFamily productFamily, KeyValuePair<Radio, Codeplug> EMRadio = default(KeyValuePair<Radio, Codeplug>));
        #endregion
    }
}
