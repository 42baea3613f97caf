/*
 * Extends the public CP layout service with lookups used inside the compile layer: the layout
 * filtered by MVO id, the block types that must occur, a field by name, and list-block entry
 * sizes.
 */
using System.Collections.Generic;
using BL.Compile.Data;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Definitions.Interface
{
    public interface ICPLayoutService_Internal : ICPLayoutService
    {
        CPLayout GetCPLayout(ProductFamily productFamily, string version, string MVOID);

        List<int> GetBlockTpyeListMustContainOne(ProductFamily productFamily, string version, string MVOID);

        CPLField GetLayoutByName(ProductFamily productFamily, string version, string modelNumber, string fieldName);

        Dictionary<int, BlockParamData> GetBlockParamDataFromCPLayout(ProductFamily productFamily, string version, string MVOID);
    }
}
