using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BL.Constructor.Interface;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.Operations.Utility;
using BL.RadioDataHandler.Interface.DataContract;
using BL.Utility;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.OperationsForTest
{
    /// <summary>
    /// The BL operations with what the test tool asks beside them. Each member hands on to the BL.Operations code that does the work.
    /// </summary>
    public class BLOperationsForTest : BL.Operations.Operations, IOperationsForBLTest
    {
        #region ICompileForTest

        public IBLDocument OpenPBA(PbaObject pba, ProductFamily productFamily)
        {
            MVOEntry mvoEntry = GenerateMVOEntryFromPBA(pba, productFamily, null);
            IBLDocument doc = BLOperationInternalUtilitiy.CreateStructureOfRadioAndConfiguration(productFamily, mvoEntry, true);
            return Decompile_Internal(doc, pba, null);
        }

        public string ConvertPBA2XML(PbaObject pba, ProductFamily productFamily)
        {
            return BLOperationInternalUtilitiy.ConvertPBA2XML(pba, productFamily, null);
        }

        public IBLDocument CloneDocument(IBLDocument srcDoc)
        {
            return BLOperationInternalUtilitiy.CloneDocument(srcDoc);
        }

        public string GetBlockNameByType(ProductFamily productFamily, PbaObject pba, int blockType)
        {
            return BLOperationInternalUtilitiy.GetBlockNameByType(productFamily, pba, blockType);
        }

        public List<string> GetSynchronizationBlockList(ProductFamily productFamily, PbaObject pba, string blockName)
        {
            return BLOperationInternalUtilitiy.GetSynchronizationBlockList(productFamily, pba, blockName);
        }

        /// <summary>
        /// Builds the structure, appends the default radio record, then applies the MVO. The
        /// returned document is the one ApplyMVO gives back, and that document, not the first one
        /// built, is put into edit mode.
        /// </summary>
        public IBLDocument CreateDefaultFullDocument(ProductFamily productFamily, MVOEntry mvoEntry, ActionTypes actionType)
        {
            IBLDocument doc = BLOperationInternalUtilitiy.CreateDefaultConfigurationStructure(productFamily, mvoEntry, false);
            doc = BLOperationInternalUtilitiy.AppendDefaultRadioRecord2Configuration(doc, mvoEntry);
            // The MVO entry applied here is read back from the built document, not taken from the
            // mvoEntry argument.
            IBLDocument docMVOApplied = BLOperationInternalUtilitiy.ApplyMVO(doc, MVOProvider.SingleInstance.GetMVOEntryFromBLDocument(doc), actionType);
            BeginEditDocument(docMVOApplied);
            return docMVOApplied;
        }

        #endregion

        #region IConstructorTest

        public IBLDocument ApplyMVO2Configuration(IBLDocument doc, MVOEntry mvoEntry)
        {
            return BLOperationInternalUtilitiy.ApplyMVO(doc, mvoEntry);
        }

        public IBLDocument CreateMaxConfiguration(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            return BLOperationInternalUtilitiy.CreateMaxConfiguration(productFamily, mvoEntry);
        }

        public List<HOption> GetAvailableOptions(ProductFamily productFamily, BLVersion version, string modelNumber, RegionName region)
        {
            return BLOperationInternalUtilitiy.GetAvailableOptions(productFamily, version, modelNumber, region);
        }

        public IBLDocument GetBusinessModelOfConfigurationSet(PACType pacType, string setName)
        {
            return BLOperationInternalUtilitiy.CreateDefStructureOfSet(setName, pacType);
        }

        /// <summary>
        /// Wrapping the result in a new Dictionary gives the caller a copy, so adding or removing
        /// keys does not change the map GetSetFullPath returned.
        /// </summary>
        public IDictionary<string, string> GetSetFulStructure(PACType pacType)
        {
            return new Dictionary<string, string>(BLOperationInternalUtilitiy.GetSetFullPath(pacType));
        }

        public IList<ConsMethodInfo> RetrievePerSetDepMethodInfo(PACType pacType, string setName)
        {
            return BLOperationInternalUtilitiy.RetrievePerSetDepMethodInfo(pacType, setName);
        }

        public IList<string> RetrieveSplitLogicData(PACType pacType, string setName)
        {
            return BLOperationInternalUtilitiy.RetrieveSplitLogicData(pacType, setName);
        }

        public IBLDocument GetBlankBusinessModel(ProductFamily productFamily)
        {
            return BLOperationInternalUtilitiy.GetBlankBusinessModel(productFamily);
        }

        public void AppendDefaultRadioRecord2Configuration(IBLDocument doc, MVOArgs mvoArgs)
        {
            RadioData_Operations.SingleInstance.AppendDefaultRadioRecord2Configuration(doc, mvoArgs);
        }

        #endregion

        #region IEditForTest

        /// <summary>
        /// Every top set is filled to the same target count, each on its own.
        /// </summary>
        public void DeepAddEachTopSet(IBLDocument doc, int number)
        {
            foreach (IRecSet topSet in doc.GetTopSetList())
            {
                DeepAddMulRecords(topSet, number);
            }
        }

        public void DeepAddMulRecords(IRecSet set, int number)
        {
            // Stops as soon as the set holds number records or will not take one more. Example:
            // TotalNum 2 and number 5 give up to three appends; if number is at most TotalNum,
            // nothing is added.
            while (set.TotalNum < number && set.CanAppendRecords(1))
            {
                DeepAddRecord(set);
            }
        }

        /// <summary>
        /// Adds a single record to set, then fills each embedded set of that new record up to
        /// number records, so number counts per embedded set, not for set.
        /// </summary>
        public void DeepAddRecordWithMultiEmbededSet(IRecSet set, int number)
        {
            if (!set.CanAppendRecords(1))
            {
                return;
            }
            IRecord record = DeepAddRecord(set);
            // OfType keeps only the values of SetsCollection that are IRecSet and skips any
            // others.
            foreach (IRecSet embeddedSet in record.SetsCollection.Values.OfType<IRecSet>())
            {
                DeepAddMulRecords(embeddedSet, number);
            }
        }

        public void GetSummaryDataOfDocument(IBLDocument doc, out int numRecSet, out int numRecords, out int numFields, out string detailResult)
        {
            DocumentFactorySingleTon.Factory.GetSummaryDataOfDocument(doc, out numRecSet, out numRecords, out numFields, out detailResult);
        }

        public void SaveDocToLocalXmlFile(PACType pacType, IBLDocument doc)
        {
            // The document is turned into a DBNode tree first, and that tree is what gets written
            // as XML.
            DBNode configuration = ExportDBNodeFromDocument(doc);
            string fileName = string.Format(CultureInfo.InvariantCulture, ConstVariable.LocalXmlFileFormat, pacType);
            // File.Create overwrites an existing file with the same name. The name comes from
            // ConstVariable.LocalXmlFileFormat with pacType, formatted with the invariant culture.
            using (FileStream stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(DBNode)).Serialize(stream, configuration);
            }
            // Marked clean only after serialization returns, so if writing throws, the document
            // stays dirty.
            doc.SetDocumentClean();
        }

        /// <summary>
        /// Appends a record with its embedded sets, and gives each empty set under it one record, deeply
        /// </summary>
        private static IRecord DeepAddRecord(IRecSet set)
        {
            // The visitor then walks the new record, and the using block disposes it once the walk
            // ends.
            IRecord record = set.AppendRecordWiChildSet();
            using (DeepAddOneRecord visitor = new DeepAddOneRecord())
            {
                record.Accept(visitor);
            }
            return record;
        }

        #endregion

        #region IOperationsForBLTest

        /// <summary>
        /// Explicit implementation, so this overload is reached only through IOperationsForBLTest.
        /// It calls the two-argument CreateDefaultConfigurationStructure on this class.
        /// </summary>
        IBLDocument IOperationsForBLTest.CreateDefaultConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            return CreateDefaultConfigurationStructure(productFamily, mvoEntry);
        }

        public void LoadRadioIntoDocument(IBLDocument doc, KeyValuePair<Radio, Codeplug> emRadio)
        {
            // A new empty list is passed as the third argument on every call.
            RadioData_Operations.SingleInstance.LoadRadioIntoDocument(doc, emRadio, new List<string>());
        }

        public KeyValuePair<Radio, Codeplug> GenerateDefaultEMRadioByMVO(SelectMVOArguments selectMVOArguments, ProductFamily productFamily)
        {
            return RadioData_Operations.SingleInstance.GenerateDefaultEMRadioByMVO(selectMVOArguments, productFamily);
        }

        #endregion
    }
}
