/*
 * Serves as the entry point for creating, registering, comparing, copying and serializing
 * documents. DocumentFactorySingleTon exposes one shared DocumentFactory, and its
 * DocumentController tracks every document passed to a Begin* method that calls AddToControl. The
 * Begin* methods register a document and then switch its mode. The summary and backup methods
 * refuse documents that are not tracked and alive. Comparison runs in two steps: DoBackUpDocument
 * snapshots node properties, then a FindChangeVisitor reports the nodes whose values differ.
 * ApplicationLevel holds process-wide defaults for constraint level and pack/unpack actions, which
 * document creation, unpack editing and pack preparation read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.Log;
using Pritatro.Common.CustomException;

using System.IO.Compression;

namespace BL.Core.Service
{
    public static class DocumentFactorySingleTon
    {
        /// <summary>
        /// A static readonly field initialized once per AppDomain, so every caller of Factory
        /// shares one controller.
        /// </summary>
        private static readonly IDocumentFactory factory = new DocumentFactory();
        public static IDocumentFactory Factory { get { return factory; } }
    }

    public class DocumentFactory : IDocumentFactory
    {
        public DocumentController _docController = new DocumentController();

        // 释放文档对象，进行资源清理
        public void DisposeDocument(IBLDocument doc)
        {
            // Anything that is not a BLDocument is ignored silently, with no error.
            if ((doc == null) || !(doc is BLDocument))
                return;
            // 空的文档
            if (doc.Root.Children.Length <= 0)
                return;
            _docController.RemoveFromControlAndDispose(doc);
        }

        // 释放所有受管文档，进行资源清理
        public void DisposeAllDocument()
        {
            _docController.DisposeAllDocument();
        }

        // 开始编辑文档，再次校验，再次进行number constraint check，cross check, fail tag等
        // preceder load 数据库之后，会调用这个方法
        public void BeginEditDocument(IBLDocument doc)
        {
            if ((doc == null) || !(doc is BLDocument))
                return;

            // Registration happens before the mode switch, so the document stays tracked even if
            // EnterEditMode throws.
            _docController.AddToControl(doc);
            (doc as BLDocument).EnterEditMode(UnpackActions._Nothing);

        }

        // 开始拼写检查，仅能用于拼写检查时调用
        public void BeginEditSpellingDocument(IBLDocument doc)
        {
            if ((doc == null) || !(doc is BLDocument))
                return;

            _docController.AddToControl(doc);
            (doc as BLDocument).EnterEditMode(UnpackActions._SpellCheck);

        }

        // 开始编辑且做了unpack动作的文档,包含file unpack数据记录时的相关的所有步骤
        public void BeginEditUnpackedDocument(IBLDocument doc)
        {
            if ((doc == null) || !(doc is BLDocument))
                return;

            _docController.AddToControl(doc);
            (doc as BLDocument).EnterEditMode(ApplicationLevel.UnpackActions);
        }

        // 开始编辑文档，再次校验，再次进行number constraint check，但不进行fail tag，checksum等计算
        // assembler 调用，需要限制Number max/min constraing
        public void BeginConstructDocument(IBLDocument doc)
        {
            if ((doc == null) || !(doc is BLDocument))
                return;

            _docController.AddToControl(doc);
            (doc as BLDocument).EnterConstructMode();
        }

        // pack之前需要进行的操作
        public void BeginPackDocument(IBLDocument doc)
        {
            // Unlike the other Begin* methods, this one does not register the document with the
            // controller. It only applies the application-wide PackActions.
            if ((doc == null) || !(doc is BLDocument))
                return;

            (doc as BLDocument).ResetWeakTypeTieredOutFieldsUponPacking(ApplicationLevel.PackActions);
        }

        // 对文档是否就绪
        public bool IsDocumentReadyForEdit(IBLDocument doc)
        {
            if ((doc != null) && (doc is BLDocument))
            {
                // Readiness needs three things: the document is tracked, it is still alive, and it
                // reports IsEditMode. BeginConstructDocument alone tracks a document without
                // necessarily satisfying the last condition.
                if (_docController.CheckIfControlled(doc))
                {
                    if (doc.IsEditMode)
                        return true;
                }
            }
            return false;
        }

        // 设置当前文档对象的 固定约束级别
        public void SetConstaintLevel(ConstraintLevel level, IBLDocument doc)
        {
            (doc as IBLDocumentInternal).DocConstraintLevel = level;
        }

        public void SetConstraintLevelForApplicaton(ConstraintLevel level)
        {
            // CreateBLDocument copies this value into each new document, so only documents created
            // afterwards take it up.
            ApplicationLevel.ConstraintLevel = level;
        }

        public void SetUnpackActionsForApplicaton(UnpackActions unpackActions)
        {
            ApplicationLevel.UnpackActions = unpackActions;
        }

        public void SetPackActionsForApplicaton(PackActions packActions)
        {
            ApplicationLevel.PackActions = packActions;
        }

        // 当前是哪个约束级别
        public ConstraintLevel GetConstraintLevel(IBLDocument doc)
        {
            return (doc as IBLDocumentInternal).DocConstraintLevel;
        }




        // 生成新的Document
        public IBLDocument CreateBLDocument(DocMode docMode, ProductFamily productLine)
        {
            // If construction or setup throws, the partly built document is disposed and the
            // exception is rethrown with `throw;`, keeping its stack trace. A successfully created
            // document is not yet registered with the controller.
            IBLDocument doc = null;
            try
            {
                doc = new BLDocument(docMode);
                doc.ProductLine = productLine;
                (doc as BLDocument).DocConstraintLevel = ApplicationLevel.ConstraintLevel;

                return doc;
            }
            catch
            {
                if (doc != null)
                {
                    doc.Dispose();
                }
                throw;
            }
        }

        // 获取文档大概信息，对于统计比较有用
        public void GetSummaryDataOfDocument(IBLDocument doc, out int numRecSet, out int numRecords, out int numFields, out String detailResult)
        {
            if (doc == null)
            {
                throw new CommonException(CommonErrorCode.InvalidArgumentPassedIn, "Document is null");
            }

            // Tracking is checked, not edit mode. An untracked document reports DocumentDisposed
            // if it is disposed and DocumentNotInEditMode otherwise.
            if (!_docController.CheckIfControlled(doc))
            {
                if (doc.IsDisposed)
                {
                    throw new CommonException(CommonErrorCode.DocumentDisposed, "Document error"); // 文档已经Disposted
                }
                else
                {
                    throw new CommonException(CommonErrorCode.DocumentNotInEditMode, "Document error"); // 文档没有处于编辑状态
                }
            }
            INode cfg = null;
            // In ConfigMode only the current configuration is counted. In other modes the whole
            // root is counted.
            if (doc.DocMode == DocMode.ConfigMode)
            {
                cfg = doc.CurConfiguration;
            }
            else
            {
                cfg = doc.Root;
            }
            // The out parameters are assigned from the visitor's counters after the traversal and
            // before the visitor is disposed.
            using (ExportSummaryData2StrVisitor visitor = new ExportSummaryData2StrVisitor())
            {
                cfg.Accept(visitor);
                numRecSet = visitor.NumRecSet;
                numRecords = visitor.NumRecords;
                numFields = visitor.NumFields;
                detailResult = visitor.DetailResult;
            }
        }

        #region Compare document
        // 备份文档的当前数据。自动比较前文档修改录入操作时使用
        public DocumentBackUpResult DoBackUpDocument(IBLDocument doc)
        {
            // Uses the same tracked-or-throw rule as GetSummaryDataOfDocument, so the document to
            // be backed up must have been registered by one of the Begin* methods that call
            // AddToControl.
            if (!_docController.CheckIfControlled(doc))
            {
                if (doc.IsDisposed)
                {
                    throw new CommonException(CommonErrorCode.DocumentDisposed, "Document error");    // 文档已经Disposted
                }
                else
                {
                    throw new CommonException(CommonErrorCode.DocumentNotInEditMode, "Document error");    // 文档没有处于编辑状态
                }
            }
            DocumentBackUpResult result = new DocumentBackUpResult();
            using (BackUpVisitor visitor = new BackUpVisitor(result))
            {
                // Traversal starts at Root, so every configuration is backed up regardless of
                // DocMode.
                doc.Root.Accept(visitor);
            }
            return result;
        }

        // 调试用文档比较(与上次计算结果)
        public IList<CompareResult> CmpDocumentWithBackUpData(IBLDocument doc, DocumentBackUpResult backUpResult)
        {
            if (!_docController.CheckIfControlled(doc))
            {
                if (doc.IsDisposed)
                {
                    throw new CommonException(CommonErrorCode.DocumentDisposed, "Document error");    // 文档已经Disposted
                }
                else
                {
                    throw new CommonException(CommonErrorCode.DocumentNotInEditMode, "Document error");     // 文档没有处于编辑状态
                }
            }

            IList<CompareResult> compareResult = new List<CompareResult>();
            using (FindChangeVisitor visitor = new FindChangeVisitor(backUpResult, compareResult))
            {
                doc.Root.Accept(visitor);
            }
            return compareResult;
        }

        // 编译product时的文档比对
        public IList<CompareResult> CmpDocumentWithBackDataForCompile(IBLDocument doc, DocumentBackUpResult backUpResult, IDictionary<string, List<string>> comparePropInfo)
        {
            IList<CompareResult> compareResult = new List<CompareResult>();
            using (FindChangeVisitor visitor = new FindChangeVisitor(backUpResult, compareResult, comparePropInfo))
            {
                doc.Root.Accept(visitor);
            }
            return compareResult;
        }

        /// <summary>
        /// 验证文档同指定文档的一致性.目前只验证RecSetNum的个数
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="sourceDoc"></param>
        public IList<CompareResult> CmpDocumentWithOtherDocument(IBLDocument doc, IBLDocument sourceDoc)
        {
            // sourceDoc must be tracked as well, or the backup throws. Nodes of doc are then
            // matched to the backup by FullName. Clearing the backup afterwards empties only its
            // outer dictionary, and the returned results still reference the per-node property
            // dictionaries.
            var backUp = DoBackUpDocument(sourceDoc);
            var result = CmpDocumentWithBackUpData(doc, backUp);
            backUp.Clear();
            return result;
        }
        #endregion

        // 一致性检查统计用
        public void ConsAccStart()
        {
            // Delegates to the shared ConsACCSingleTon factory, so start and stop apply
            // process-wide.
            ConsACCSingleTon.Factory.ConsAccStart();
        }

        // 共取出统计信息
        public IList<string[]> ConsAccStopAndRetrieveLastLog()
        {
            return ConsACCSingleTon.Factory.ConsAccStopAndRetrieveLastLog();
        }

        public static IBLDocument DeserializeDocumentFromCmpBytesArray(byte[] ms)
        {
            IBLDocument document = null;
            // Expects the Deflate-compressed DataContract XML written by
            // SerializeDocomentToCompByteArray, read back as a BLDocument.
            using (MemoryStream memorystream = new MemoryStream(ms))
            {
                // 解压缩
                using (DeflateStream zip = new DeflateStream(memorystream, CompressionMode.Decompress))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(BLDocument)); // 文档
                    document = serializer.ReadObject(zip) as IBLDocument;
                }
            }
            return document;
        }

        public static byte[] SerializeDocomentToCompByteArray(IBLDocument doc)
        {
            // 序列化 
            using (MemoryStream ms = new MemoryStream())
            {
                // 压缩
                using (DeflateStream zip = new DeflateStream(ms, CompressionMode.Compress))
                {
                    // The serializer uses the runtime type, while deserialization is fixed to
                    // BLDocument, so only BLDocument instances round-trip through this pair.
                    DataContractSerializer serializer = new DataContractSerializer(doc.GetType());
                    serializer.WriteObject(zip, doc);
                    // Console output data length
                    Console.WriteLine("mos takes {0} bytes", ms.Length);
                }
                // ToArray runs after the DeflateStream has been disposed, which writes the final
                // compressed block. MemoryStream.ToArray still works on the closed stream.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Copies by serializing and deserializing. BeginConstructDocument runs first, so the
        /// source is registered and in construct mode during serialization. Afterwards both
        /// documents go through BeginEditDocument, which leaves the source in edit mode whatever
        /// its earlier mode and registers the copy with the controller.
        /// </summary>
        public IBLDocument CloneDocument(IBLDocument srcDoc)
        {
            // Constructmode
            this.BeginConstructDocument(srcDoc);

            // Serialization
            Byte[] docArray = DocumentFactory.SerializeDocomentToCompByteArray(srcDoc);
            // Deserialization
            IBLDocument destDoc = DocumentFactory.DeserializeDocumentFromCmpBytesArray(docArray);

            // Edit mode
            this.BeginEditDocument(srcDoc);
            this.BeginEditDocument(destDoc);

            // GC ... ?
            docArray = null;

            return destDoc;
        }

        #region Xml 序列化/反序列化 Document
        public IBLDocument DeserializeDocumentFromXml(string docXml)
        {
            IBLDocument document = null;
            using (MemoryStream memorystream = new MemoryStream(Encoding.UTF8.GetBytes(docXml)))
            {
                // 设置 max depth, max string size
                XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
                // The default reader depth limit of 32 is too small for nested document trees, so
                // it is raised to 5000, and the string-content limit is removed.
                quotas.MaxDepth = 5000;
                quotas.MaxStringContentLength = int.MaxValue;

                XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(memorystream, Encoding.UTF8, quotas, null);

                DataContractSerializer serializer = new DataContractSerializer(typeof(BLDocument)); // 文档
                document = serializer.ReadObject(reader) as IBLDocument;
            }
            return document;
        }

        public void SerializeDocumentToXmlFile(IBLDocument doc, string fileName, bool docFormated = false)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(BLDocument));
            // FileMode.Create overwrites any existing file of that name.
            using (FileStream fileStream = File.Open(fileName, FileMode.Create))
            {
                serializer.WriteObject(fileStream, doc);
            }

            // When requested, the written file is reloaded and saved again as a copy next to it,
            // with ".format.xml" appended to the name. With XmlResolver null, no external
            // resources are resolved while loading.
            if (docFormated)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);
                xmlDoc.Save(fileName + ".format.xml");
            }
        }
        #endregion
    }

    // 应用程序全局配置
    public static class ApplicationLevel
    {
        /// <summary>
        /// Process-wide mutable defaults with no locking. Changes through the Set*ForApplicaton
        /// methods affect every later caller.
        /// </summary>
        internal static ConstraintLevel ConstraintLevel = ConstraintLevel.MIN_MAX;
        internal static UnpackActions UnpackActions = UnpackActions._All;
        internal static PackActions PackActions = PackActions._All;
    }
}
