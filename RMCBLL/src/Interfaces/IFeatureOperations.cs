using System.Collections.Generic;
using BL.Compile.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace RMCBLL.Interfaces
{
    /// <summary>
    /// The radio features a client asks for: reading and writing PBAs, and the product identifiers, models and versions to choose from
    /// </summary>
    public interface IFeatureOperations
    {
        ResultOfImportPBA ImportPBA(PbaObject pba, DeviceInfo deviceInfo, ImportParameter importPara);

        ResultOfExportPBA ExportPBA(Configuration config, DeviceInfo deviceInfo, KeyValuePair<Radio, Codeplug> EMRadioOnServer, PrepackHandler handler = null, byte[] provTables = null);

        IList<BLVersion> GetSupportedVersions(ProductFamily productFamily);

        IList<string> GetProductIdentifierList(ProductFamily productFamily, BLVersion version, RegionName region);

        IList<string> GetModelNumberList(ProductFamily productFamily, BLVersion version, string productIdentifier, RegionName region);
    }
}
