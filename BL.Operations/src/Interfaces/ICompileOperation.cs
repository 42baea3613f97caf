using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Operations.Interfaces
{
    /// <summary>
    /// Interface That Provide Compile, Hex generation etc
    /// </summary>
    public interface ICompileOperation
    {
        /// <summary>
        /// Run spell check, Return Empty SpellCheckResult on success 
        /// </summary>
        /// <param name="doc">Is the document that provides to perform spellcheck</param>
        /// <param name="mvoEntry">mvo entry</param>
        /// <returns>Result of Spell Check</returns>
        SpellCheckResult SpellCheck(IBLDocument doc, MVOEntry mvoEntry = null);

        /// <summary>
        /// Compile the document into a PBA structure
        /// </summary>
        /// <param name="doc">the bldoc to be compiled</param>
        /// <param name="runSpellcheck">whether to run the spell check</param>
        /// <returns>compiled PBA structure</returns>
        PbaObject Compile(IBLDocument doc, bool runSpellcheck = true);

        /// <summary>
        /// This method provides compiled information to PBA Object 
        /// </summary>
        /// <param name="ValidationInformation">Validation List</param>
        /// <param name="productFamily">Product Family it can be Astro25 or Other</param>
        /// <param name="Pba">PBA object to get validation field values</param>
        /// <param name="devInfo">device info</param>
        /// <returns>Validation Fields Item List</returns>
        IList<ValidationFieldsItem> PopulateValidationFields(List<ValidationInformation> ValidationInformation,
            ProductFamily productFamily, PbaObject Pba, Pritatro.Common.Communication.CommonUtil.DeviceInfo devInfo);

        /// <summary>
        /// Return the value(s) of a field from the blockdata
        /// </summary>
        /// <param name="block">blockdata</param>
        /// <param name="fieldName">name of the field</param>
        /// <param name="Blockoffset">Offset of the block</param>
        /// <param name="productFamily">pac</param>
        /// <param name="CPLayoutVersion">layout of the fields in cp data</param>
        /// <returns>Cp Field Data</returns>
        ICPFieldData GetFieldValueFromBlockData(byte[] block, string fieldName, int Blockoffset, ProductFamily productFamily, string CPLayoutVersion);

        /// <summary>
        /// Generate a MVO Entry by an specified MDC XML Path
        /// </summary>
        /// <param name="pba">The pba data</param>
        /// <param name="productFamily">The product family type</param>
        /// <param name="devInfo">The mvo infomation</param>
        /// <returns>MVO Entry</returns>
        MVOEntry GenerateMVOEntryFromPBA(PbaObject pba, ProductFamily productFamily, Pritatro.Common.Communication.CommonUtil.DeviceInfo devInfo);
    }
}
