using System.Collections.Generic;
using BL.Core.Interface;
using BL.Operations;
using BL.Operations.Interfaces;
using BL.OperationsForTest.Interfaces;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.OperationsForTest
{
    /// <summary>
    /// The BL operations as the test tool calls them: those of OperationFactory, compiling, and the test tool's own
    /// </summary>
    public interface IOperationsForBLTest : IOperations, ICompileOperation, ICompileForTest, IConstructorTest, IEditForTest
    {
        new IBLDocument CreateDefaultConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry = null);

        IList<INode> FindFields(IBLDocument doc, string findStr);

        void AddSnapshot(IBLDocument doc, string fileName, bool NeedFormattedDoc);

        IBLDocument OpenSnapshot(string sourceFielName);

        /// <summary>
        /// Loads the radio into the configuration document, with no application options (an empty list: the radio's MVO carries its option list, so the document is a configuration with an MVO)
        /// </summary>
        void LoadRadioIntoDocument(IBLDocument doc, KeyValuePair<Radio, Codeplug> emRadio);

        KeyValuePair<Radio, Codeplug> GenerateDefaultEMRadioByMVO(SelectMVOArguments selectMVOArguments, ProductFamily productFamily);
    }
}
