using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Compile.Service.Helper
{
    internal interface IPFVersionMap
    {
        /// <summary>
        /// Get the supported versions for the specified Feature Profile
        /// </summary>
        /// <returns>A list of the supported blVersions</returns>
        IList<BLVersion> GetSupportedVersions(ProductFamily productFamily);
    }
}
