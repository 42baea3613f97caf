using BL.Compile.Interface;
using BL.Core.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BL.Compile.Service
{
    /// <summary>
    /// 编译服务接口，CPS服务器、工具共用.
    /// </summary>
    /// <history date="Sep-03-2010" version="">First version. </history>
    /// <history>
    /// <date>Oct-04-2010</date><version>Main_10.1</version>
    /// <content>Add an new Compile API for compliling CPDocument to binary PBA file.</content>
    /// </history>
    /// <history date="Oct-31-2011">Main_11.0 Update documentation</history>
    /// <history date="Jan-31-2011" version="Main_11.0">Update interface for new concept "verionCode".</history>
    /// <history date="Apr-21-2011" version="Main_11.1">Expose cloned doc interface.</history>
    /// <history date="Nov-16-2011" version="Main_11.3">Expose GetCodeplugImageSize</history>
    /// <history date="Nov-16-2011" version="Main_11.3">Expose GetBlockNameByType</history>
    /// <history date="Dec-22-2011" version="Main_12.0">Add APIs: ConvertPBA and GetSynchronizationBlockList.</history>
    /// <history date="Dec-26-2011" version="Main_12.0">Add API: Compile2XML.</history>
    /// <history date="Jan-08-2012" version="Main_12.0">Resolve 18215 - can not program some radios.</history>
    /// <history date="Jan-08-2012" version="Main_12.0">Add API: GetFieldCPValueFromBLDocument.</history>
    /// <history date="Jan-09-2012" version="Main_12.0">Add API: GetDynamicBlockSizeList.</history>
    /// <history date="Mar-16-2012" version="Main_12.1">Add API: GetFieldCPValueFromBLDocumentEx</history>
    /// <history date="May-16-2012" version="Main_12.3">Add API: PopulateValidationFields, GetBlockDataFromFieldList</history>
    /// <history date="May-31-2012" version="Main_12.3">Add API: ExtractFieldValueFromPBA, IsSupportedCPVersion.</history>
    /// <history date="Mar-7-2013" version="Main_14.0">Add API: GetMinimalSupportedCPVersion.</history>
    public interface ICompileService
    {
        /// <summary>
        /// </summary>
        /// <history date="Sep-29-2011">Main_11.0</history>
        void Init();

        #region Spell check
        SpellCheckResult SpellCheck(IBLDocument doc);
        #endregion // Spell check

        #region Compile/Decompile
        /// <summary>
        ///  编译二进制格式代码
        /// </summary>
        /// <history date="Apr-27-2011" version="Main_11.1">if pba is not null, the input device ID is compared with CP file device ID, if not equal, throw exception </history>
        /// <history date="Nov-13-2011" version="Main_11.3">Add parameter runSpellCheck.</history>
        PbaObject Compile(IBLDocument doc, PbaObject pba = null, bool runSpellCheck = true);

        /// <summary>
        ///  编译二进制格式代码
        /// </summary>
        /// <history date="Apr-27-2011" version="Main_11.1">if pba is not null, the input device ID is compared with CP file device ID, if not equal, throw exception </history>
        PbaObject Compile(ICPDocument doc, PbaObject original_Pba, DeviceInfo original_DeviceInfo);

        /// <summary>
        /// 编译为XML格式的代码
        /// </summary>
        string Compile2XML(IBLDocument doc);
        #endregion
        /// <summary>
        /// 反编译二进制格式代码
        /// </summary>
        /// <history date="Apr-21-2011" version="Main_11.1">Expose cloned doc interface.</history>
        IBLDocument Decompile(IBLDocument doc, PbaObject pba, DeviceInfo devInfo);

        /// <summary>
        /// 反编译二进制格式代码
        /// </summary>
        ICPDocument Decompile(ProductFamily productFamily, PbaObject pba, DeviceInfo devInfo);

        /// <summary>
        /// 将二进制格式代码转换为XML
        /// </summary>
        string ConvertPBA2XML(PbaObject pba, ProductFamily productFamily, DeviceInfo devInfo);

        /// <summary>
        /// 获取某一产品家族某一Version下的具体PBA Block
        /// </summary>
        List<DataBlockType> GetDataBlockTypeList(ProductFamily productFamily, BLVersion blVersion);

        #region MVO
        /// <summary>
        /// 生成用于RSS下载的MVO记录
        /// </summary>
        MVOEntry GenerateMVOEntryFromPBA(PbaObject pba, ProductFamily productFamily, DeviceInfo devInfo);
        #endregion

        /// <summary>
        /// 从PBA中获取一个字段的值
        /// </summary>
        /// <remarks>
        /// It might need the callback to extract the field value correctly if the codeplug file is not fomated as the specification
        /// </remarks>
        string GetFieldFromPBAbyName(PbaObject pba, ProductFamily productFamily, string FieldName, DeviceInfo devInfo);

        /// <summary>
        /// 获取Codeplug的Size，主要用于Bootblock的升级.
        /// </summary>
        int GetCodeplugImageSize(IBLDocument doc);

        /// <summary>
        /// 获取Block的名字
        /// </summary>
        string GetBlockNameByType(ProductFamily productFamily, PbaObject pba, int BlockType);

        /// <summary>
        /// 转换PBA到另一种file device.
        /// </summary>
        PbaObject ConverterPba(string filePath, string version, string oldVersion, ProductFamily productFamily);

        List<string> GetSynchronizationBlockList(ProductFamily productFamily, PbaObject pba, string blockName);

        /// <summary>
        /// 从BLOB块的数据中获取一个字段的值
        /// <remarks>
        /// fieldName: Property names are split by '.' to extract a specific property value. For example,
        /// PropertyNamesStr = Receive Only Mode.Encryption.Algorithm; the output ret will be defined
        /// in CPFileAccess XML file.
        /// </remarks>
        /// </summary>
        ICPFieldData GetFieldValueFromBlockData(byte[] block, string fieldName, int Blockoffset, ProductFamily productFamily, string CPLayoutVersion);

        /// <summary>
        /// Build the Block from field list, the NOT-existing fieldname in the FieldName will be ignored.
        /// </summary>
        /// <returns></returns>
        byte[] GetBlockDataFromFieldList(List<KeyValuePair<string, object>> FieldList, ProductFamily productFamily, string CPLayoutVersion);

        /// <summary>
        /// Get CP value from BLDocument, which Json is needed.
        /// </summary>
        /// <remarks>
        /// FieldPath: CPR:HeadSet[.CPName:Optional[Format,Subfield]]
        /// </remarks>
        /// <returns></returns>
        object GetFieldCPValueFromBLDocument(IBLDocument Doc, string FieldPath);

        List<KeyValuePair<int, KeyValuePair<int, int>>> GetDynamicBlockSizeList(ProductFamily productFamily, string version);

        /// <summary>
        /// PPopulate the client part for validation on server part
        /// </summary>
        /// <returns></returns>
        List<ValidationFieldsItem> PopulateValidationFields(List<ValidationInformation> ValidationInfoList, ProductFamily productFamily, PbaObject Pba, DeviceInfo devInfo);

        List<ICPFieldData> ExtractFieldValueFromPBA(ProductFamily productFamily, PbaObject pba, string fieldName, DeviceInfo devInfo);

        /// <summary>
        /// 检测指定工具是否支持该版本
        /// </summary>
        bool IsSupportedCPVersion(ProductFamily productFamily, string cpV);

        /// <summary>
        /// The first supported version
        /// </summary>
        string GetMinimalSupportedCPVersion(ProductFamily productFamily);
    }
}
