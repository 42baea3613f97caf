/*
 * Supplies resolvers, classifiers and layout modifiers for a given set or block as plain object,
 * along with CP document fix-ups and writer creation. Callers cast each result to the delegate
 * type they expect. CreateCPRecordVisitor does this with "as" and skips the work when the cast
 * gives null.
 */
namespace BL.Compile.Core.Interface
{
    using BL.Compile.Interface;
    using BL.Compile.Interface.DataContract;
    using BL.Core.Interface;
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using System.Collections.Generic;


    public interface IContextHelper
    {
        List<string> FindFieldBLPath(string fieldtag);

        object FindFieldHostParam(string fieldName);

        object FindBLRecordResolver(string blockName);

        object FindBLListEntryResolver(string blockName);


        /// <summary>
        /// CreateCPRecordVisitor passes true when the record's parent set has type Sub.
        /// </summary>
        object FindCPStructureResolver(string setName, bool isEmbeddedSet);

        object FindCPStructureClassifier(string setName);

        object FindBLRecordClassifier(string blockName);

        object FindBLListEntryClassifier(string blockName);

        object FindCPLayoutModifier(string blockName);

        void FixCPDocumentOnPacking(ICPDocument doc);

        void FixCPDocumentOnUnpacking(ICPDocument doc);

        List<BLRecordDescriptor> ExecuteBLDefaultResolver(ICPFieldContainer record, IBLDocument BLDocument
            , Dictionary<string, List<BL.Core.Interface.IRecSet>> field2RSMap);

        ICPWriter CreateCustomizedCPWriter(ProductFamily productFamily, CPWriterContext context);
    }
}
