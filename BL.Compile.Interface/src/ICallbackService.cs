/*
 * Contract for queries by product family. It extracts field values from a PbaObject, checks
 * whether a codeplug version is supported, gives the minimal and latest supported versions, and
 * lists FPS-enabled and available options.
 */
using BL.Compile.Interface;

using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;

using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

using System.Collections.Generic;

namespace BL.Compile.Interface
{
    public interface ICallbackService
    {
        /// <summary>
        /// The return type is a list, so one field name can yield several ICPFieldData values.
        /// </summary>
        List<ICPFieldData> ExtractFieldValueFromPBA(ProductFamily productFamily, PbaObject pba, string fieldName, DeviceInfo devInfo);

        bool IsSupportedCPVersion(ProductFamily productFamily, string cpV);

        string GetMinimalSupportedVersion(ProductFamily productFamily);

        string GetLatestSupportedVersion(ProductFamily productFamily);

        List<HOption> GetFPSEnabledOptions(ProductFamily productFamily, MVOEntry mvoEntry, PbaObject pba, string securePartVer, DeviceInfo devInfo);

        List<HOption> GetAvailableFeatureList(MVOEntry mvoEntry, DeviceInfo devInfo);
    }
}
