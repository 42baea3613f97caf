/*
 * Contracts for the document and element factories. IDocumentFactory covers a document's lifecycle
 * (creation, registration into edit, spelling, unpack or construct mode, pack preparation and
 * disposal) along with XML round-tripping, summaries, backup and comparison, constraint and
 * pack/unpack settings, consistency statistics and cloning. IElementsFactory creates fields by
 * type name and creates record sets.
 */
using System;
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core.Service
{
    public interface IDocumentFactory
    {
        IBLDocument CreateBLDocument(DocMode docMode, ProductFamily productLine);
        void DisposeDocument(IBLDocument doc);

        void BeginEditDocument(IBLDocument doc);
        void BeginEditSpellingDocument(IBLDocument doc);
        void BeginEditUnpackedDocument(IBLDocument doc);
        void BeginPackDocument(IBLDocument doc);
        /// <summary>
        /// In DocumentFactory this is true only for a document that is registered, still alive and
        /// in edit mode.
        /// </summary>
        Boolean IsDocumentReadyForEdit(IBLDocument doc);
        void BeginConstructDocument(IBLDocument doc);

        void DisposeAllDocument();

        IBLDocument DeserializeDocumentFromXml(string docXml);
        void SerializeDocumentToXmlFile(IBLDocument doc, string fileName, bool docFormated = false);

        void GetSummaryDataOfDocument(IBLDocument doc, out int numRecSet, out int numRecords, out int numFields, out String detailResult);

        // 各种比较生成器
        DocumentBackUpResult DoBackUpDocument(IBLDocument doc);
        /// <summary>
        /// Takes a result produced earlier by DoBackUpDocument. Nodes are matched to it by
        /// FullName.
        /// </summary>
        IList<CompareResult> CmpDocumentWithBackUpData(IBLDocument doc, DocumentBackUpResult backUpResult);
        /// <summary>
        /// The map goes from a type name to the property names to compare for nodes of that type.
        /// </summary>
        IList<CompareResult> CmpDocumentWithBackDataForCompile(IBLDocument doc, DocumentBackUpResult backUpResult, IDictionary<string, List<string>> comparePropInfo); // 编译
        IList<CompareResult> CmpDocumentWithOtherDocument(IBLDocument doc, IBLDocument sourceDoc);

        void SetConstaintLevel(ConstraintLevel level, IBLDocument doc);
        void SetConstraintLevelForApplicaton(ConstraintLevel level);
        void SetUnpackActionsForApplicaton(UnpackActions unpackActions);
        void SetPackActionsForApplicaton(PackActions packActions);

        ConstraintLevel GetConstraintLevel(IBLDocument doc);

        // 正常釆集数据，设置一致性统计用的Start，Stop
        void ConsAccStart();
        IList<String[]> ConsAccStopAndRetrieveLastLog();

        /// <summary>
        /// 对文档复制一份
        /// </summary>
        /// <param name="srcDoc">源文档对象</param>
        /// <returns>复制文档</returns>
        IBLDocument CloneDocument(IBLDocument srcDoc);
    }

    public interface IElementsFactory
    {
        /// <summary>
        /// The shown implementation returns null for a type name it does not know.
        /// </summary>
        IField CreateField(string fieldType, string name);
        IRecSet CreateRecSet(string name, int minRec, int maxRec);
    }
}
