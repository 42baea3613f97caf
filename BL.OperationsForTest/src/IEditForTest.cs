using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.OperationsForTest
{
    /// <summary>
    /// What the test tool does to documents in bulk: fill sets with records, count what a document holds, save it to a local file
    /// </summary>
    public interface IEditForTest
    {
        /// <summary>
        /// Fills each top set of the document up to the number of records given (or as many as it takes)
        /// </summary>
        void DeepAddEachTopSet(IBLDocument doc, int number);

        /// <summary>
        /// Fills the set up to the number of records given (or as many as it takes); each new record gets its embedded sets
        /// </summary>
        void DeepAddMulRecords(IRecSet set, int number);

        /// <summary>
        /// Adds one record to the set, and fills each of its embedded sets up to the number of records given
        /// </summary>
        void DeepAddRecordWithMultiEmbededSet(IRecSet set, int number);

        void GetSummaryDataOfDocument(IBLDocument doc, out int numRecSet, out int numRecords, out int numFields, out string detailResult);

        /// <summary>
        /// Writes the document's configuration as a DBNode XML file in the working folder (ConstVariable.LocalXmlFileFormat), and marks it saved
        /// </summary>
        void SaveDocToLocalXmlFile(PACType pacType, IBLDocument doc);
    }
}
