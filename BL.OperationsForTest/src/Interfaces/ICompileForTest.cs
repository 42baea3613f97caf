using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.OperationsForTest.Interfaces
{
    /// <summary>
    /// What the test tool's compile tests do with PBAs and documents
    /// </summary>
    public interface ICompileForTest
    {
        /// <summary>
        /// A document of the product family with the PBA's data: the MVO is read from the PBA
        /// </summary>
        IBLDocument OpenPBA(PbaObject pba, ProductFamily productFamily);

        string ConvertPBA2XML(PbaObject pba, ProductFamily productFamily);

        IBLDocument CloneDocument(IBLDocument srcDoc);

        string GetBlockNameByType(ProductFamily productFamily, PbaObject pba, int blockType);

        List<string> GetSynchronizationBlockList(ProductFamily productFamily, PbaObject pba, string blockName);

        /// <summary>
        /// A configuration with its radio, all by default, with the MVO applied for the action given
        /// </summary>
        IBLDocument CreateDefaultFullDocument(ProductFamily productFamily, MVOEntry mvoEntry, ActionTypes actionType);
    }
}
