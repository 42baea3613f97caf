using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using BL.Compile.Core.Definitions;
using BL.Compile.Core.Ish;
using BL.Compile.Data;
using BL.Compile.Definitions;
using BL.Compile.Definitions.RFHandler;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using BL.Compile.Metadata;
using BL.Compile.Metadata.Service;
using BL.Compile.Service.BLVisitors;
using BL.Compile.Service.Callback;
using BL.Compile.Service.CPVisitors;
using BL.Compile.Service.Helper;
using BL.Constructor.Interface;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Utility;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.RFHooks;
using Codeplug = BL.Compile.Core.Ish.Codeplug;
using IshItem = Pritatro.Common.Communication.CommonUtil.IshItem;


namespace BL.Compile.Service
{
    /// <summary>
    /// Holds no instance fields; every call builds its own CompileContext, executor and
    /// FixupService, so calls share no data through an instance. The only static members are the
    /// logging switch and the assembly directory.
    /// </summary>
    internal class CompileService : ICompileService
    {
        /// <summary>
        /// Builds a packing context that carries the document and the MVO entry derived from it,
        /// with no source PBA, then asks the executor for the packed CP value of the field at
        /// FieldPath.
        /// </summary>
        public object GetFieldCPValueFromBLDocument(IBLDocument Doc, string FieldPath)
        {
            IMVOHanlder handler = MVOHandlerFactory.Instance(Doc.ProductLine.Convert());

            CompileExecutor compiler = new CompileExecutor(
          new CompileContext(Doc, null, CompileActivity.Packing, null) { MVOEntry = handler.GetMVOEntryFromBLDocument(Doc) });

            return compiler.GetFieldCPValueFromBLDocument(Doc, FieldPath);
        }

        /// <summary>
        /// Packs a list of field name/value pairs into raw block bytes without any document or PBA,
        /// so the context carries only the layout version and product family the executor needs.
        /// </summary>
        public byte[] GetBlockDataFromFieldList(List<KeyValuePair<string, object>> FieldList, ProductFamily productFamily, string cpLayoutVersion)
        {
            ValidateCPVersion(productFamily, cpLayoutVersion);

            // The CompileExecutor Requires a context, pass null for blDoc or PBA 
            CompileExecutor compiler = new CompileExecutor(
                new CompileContext(null, null, CompileActivity.Packing, null) { CPLayoutVersion = cpLayoutVersion, ProductFamily = productFamily });

            return compiler.GetBlockDataFromFieldList(FieldList, productFamily, cpLayoutVersion);
        }

        /// <summary>
        /// Reads one field out of raw block bytes, starting at Blockoffset, using the layout named
        /// by cpLayoutVersion; the version is checked the same way as for packing.
        /// </summary>
        public ICPFieldData GetFieldValueFromBlockData(byte[] block, string fieldName, int Blockoffset, ProductFamily productFamily, string cpLayoutVersion)
        {
            ValidateCPVersion(productFamily, cpLayoutVersion);

            CompileExecutor compiler = new CompileExecutor(
              new CompileContext(null, null, CompileActivity.Packing, null) { CPLayoutVersion = cpLayoutVersion, ProductFamily = productFamily });
            return compiler.GetFieldValueFromBlock(block, fieldName, Blockoffset, productFamily, cpLayoutVersion);
        }

        /// <summary>
        /// Uses an unpacking context because the block layout is taken from an existing PBA; the
        /// executor returns the block names synchronized with blockName.
        /// </summary>
        public List<string> GetSynchronizationBlockList(ProductFamily productFamily, PbaObject pba, string blockName)
        {
            CompileExecutor compiler = new CompileExecutor(
            new CompileContext(null, pba, CompileActivity.Unpacking, null) { ProductFamily = productFamily });
            return compiler.GetSynchronizationBlockList(blockName);
        }

        /// <summary>
        /// Maps a numeric block type to its block name through the PBA's layout, in the same kind
        /// of unpacking context.
        /// </summary>
        public string GetBlockNameByType(ProductFamily productFamily, PbaObject pba, int BlockType)
        {
            CompileExecutor compiler = new CompileExecutor(
            new CompileContext(null, pba, CompileActivity.Unpacking, null) { ProductFamily = productFamily });
            return compiler.GetBlockNameByType(BlockType);
        }

        [Obsolete]
        public string GetFieldFromPBAbyName(PbaObject pba, ProductFamily productFamily, string FieldName, DeviceInfo devInfo)
        {
            // Stays empty when no FIELD element has a matching Name, so a missing field and an
            // empty value give the same result.
            string valueBack = string.Empty;

            var xmlData = ConvertPBA2XML(pba, productFamily, devInfo);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(xmlData);
            XmlNode node = null;
            // Searches FIELD elements at any depth and stops at the first whose Name equals
            // FieldName by ordinal, case-sensitive comparison; elements without a Name attribute
            // are skipped.
            foreach (XmlNode field in xml.SelectNodes("//FIELD"))
            {
                XmlAttribute nameAttribute = field.Attributes["Name"];
                if (nameAttribute != null && nameAttribute.Value == FieldName)
                {
                    node = field;
                    break;
                }
            }
            if (node != null)
            {
                valueBack = node.Attributes["Value"].Value;
            }
            return valueBack;
        }

        public PbaObject ConverterPba(string filePath, string version, string oldVersion, ProductFamily productFamily)
        {
            // Loads a byte-array image from filePath and converts it with the layout of version,
            // but oldVersion is stamped on the result, so the returned PBA reports oldVersion
            // while its items were built with the version layout.
            Codeplug codeplug = CompileServiceHelper.GetCodePlugforByteArrayFile(filePath, false);

            CompileExecutor compiler = new CompileExecutor(
                new CompileContext(null, null, CompileActivity.Packing, null) { CPLayoutVersion = version, ProductFamily = productFamily });

            IshItemCollection collection = compiler.ConvertImage2IshItemCollection(codeplug);

            PbaObject pba = new PbaObject();
            pba.SetCodeplug(collection);
            pba.CodeplugData.CPVersion = oldVersion;

            return pba;
        }

        public SpellCheckResult SpellCheck(IBLDocument doc)
        {

            // Starts with an empty item list so GenerateInvalidItems can append node errors and
            // fixup messages to it.
            SpellCheckResult result = new SpellCheckResult()
            {
                ResultItems = new List<CPSMessage>()
            };
            Loger.Info("**************Begin SpellCheck*****************");
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Puts the document into its spelling edit state before the packing fixups and
            // validators run against it.
            DocumentFactorySingleTon.Factory.BeginEditSpellingDocument(doc);
            FixupService service = new FixupService();
            try
            {
                // Runs the packing fixup and then the compile validator through a wrapper that
                // turns any exception into an error item, so a failing fixup is reported and the
                // validator still runs.
                ExecuteCompileCallbackForSpellCheck(CompileServiceHelper.ExecutePackingFixup, doc, service, result);

                ExecuteCompileCallbackForSpellCheck(CompileServiceHelper.ExecuteCompileValidator, doc, service, result);
            }
            finally
            {
                // The logged time covers only the two callbacks, not the collection of invalid
                // items that follows.
                sw.Stop();
                Loger.Info("**************End SpellCheck in [" + sw.Elapsed.TotalSeconds + "s] *****************");
            }

            // Collects invalid nodes and the messages the shared FixupService gathered from both
            // callbacks, then sets Passed.
            GenerateInvalidItems(doc, result, service);

            result.Document = doc;
            return result;
        }

        /// <summary>
        /// 编译接口
        /// </summary>
        /// <param name="doc">BLdoc</param>
        /// <param name="pba">原始PBA。如果为空，cps会自动生成一个平台通过的通用的PBA</param>
        /// <param name="runSpellCheck">是否运行spell check，一般情况下都应该为True</param>
        /// <returns>专供客户端用的PBA</returns>
        public PbaObject Compile(IBLDocument doc, PbaObject pba = null, bool runSpellCheck = true)
        {
            // The public overload always packs with CompileFormat.NA.
            return Compile(doc, pba, CompileFormat.NA, runSpellCheck);
        }

        public string Compile2XML(IBLDocument doc)
        {
            return null;
        }

        private PbaObject Compile(IBLDocument doc, PbaObject pba, CompileFormat compileFormat, bool runSpellCheck)
        {
            // Rejects a document whose CodeplugVersion the product's CompileManager does not
            // support for compile, before spell check spends time on it.
            ValidateBLDocument(doc);

            // Spell check is skipped when the caller passes false or when the global test category
            // is NoSpellCheckChanes.
            if (runSpellCheck && GlobalConst.TestCategories != TestCategory.NoSpellCheckChanes)
            {
                SpellCheckResult spellCheckResult = SpellCheck(doc);
                if (!spellCheckResult.Passed)
                {
                    // Builds one message headed by the error code name and listing every spell
                    // check item, whatever its level, and throws it as SpellingCheckFailed.
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendLine(CommonErrorCode.SpellingCheckFailed.ToString("G"));
                    foreach (CPSMessage error in spellCheckResult.ResultItems)
                    {
                        errorMsg.AppendFormat(CultureInfo.InvariantCulture, "\r\nError: {0}\r\n\tField: {1}\t{2}\r\n\tValue: {3}\r\n",
                            error.MsgCode, error.ItemPath, error.Item.UIName, error.ItemValue);
                    }
                    throw new CommonException(CommonErrorCode.SpellingCheckFailed, errorMsg.ToString());
                }
            }

            // Documents of the Connect product line skip packing and get an empty PbaObject, after
            // validation and spell check have already run.
            if (doc.ProductLine == ProductFamily.Connect)
                return new PbaObject();

            CompileContext context = null;
            try
            {
                // The MVO entry is derived from the document itself; CompileTask is given
                // CompileAction as its callback, and CompileAction stores its result in the
                // context's packedPBA.
                context = new CompileContext(doc, pba, CompileActivity.Packing, GenerateMVOEntryFromBLDocument(doc));
                context.CompileFormat = compileFormat;
                new CompileTask(context, CompileAction).Run();
            }
            catch (CommonException)
            {
                // A CommonException passes through unchanged, so spell check and version errors
                // keep their codes.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception is wrapped as CPSFailedToCompile, with the original kept as
                // the inner exception.
                throw new CommonException(CommonErrorCode.CPSFailedToCompile, e);
            }

            // Read from the context after the task, because CompileAction writes the packed result
            // there.
            return context.packedPBA;
        }

        private MVOEntry GenerateMVOEntryFromBLDocument(IBLDocument doc)
        {
            // Resolves the MVO handler for the document's product line and builds the MVO entry
            // from the document's own values.
            return MVOHandlerFactory.Instance(doc.ProductLine.Convert()).GetMVOEntryFromBLDocument(doc);
        }

        /// <summary>
        /// 将originalItems和packItems合并
        /// </summary>
        PbaObject PostPackHandler(IshItemCollection orignalItems, IshItemCollection packItems, PbaObject pba)
        {
            // Drops every original item whose header also appears in the packed items, then adds
            // all packed items, so packed data wins on any shared header and original-only items
            // survive. Example: original headers A, B, C and packed B', D give A and C plus B' and
            // D. orignalItems is changed in place and then set as the codeplug of pba.
            foreach (KeyValuePair<IshHeader, IshItem> kv in packItems)
            {
                if (orignalItems.ContainsHeader(kv.Key))
                    orignalItems.Remove(kv.Key);
            }
            orignalItems.AddRange(packItems);
            pba.SetCodeplug(orignalItems);
            return pba;
        }


        /// <summary>
        /// 编译的回调
        /// </summary>
        private void CompileAction(CompileContext cmpContext)
        {
            IBLDocument doc = cmpContext.InputBLDOC;

            // BeginCompile switches the document to construct mode, adds virtual CP fields and
            // runs the after-packing fixup, all before the executor reads the document.
            BeginCompile(doc);

            Loger.Info("**************Begin Compile*****************");
            Stopwatch sw = new Stopwatch();
            sw.Start();

            try
            {
                CompileExecutor compiler = new CompileExecutor(cmpContext);

                // The executor's pre-pack step must precede Pack, which returns the raw codeplug
                // image.
                compiler.PrePackHandler();

                Codeplug codePlug = compiler.Pack();

                PbaObject packedPba = new PbaObject();

                // SpecialHandlingOnCompileResult may fill packedPba itself; when it returns true,
                // the normal conversion and merge are skipped and packedPba is used as it stands.
                if (!compiler.SpecialHandlingOnCompileResult(codePlug, packedPba))
                {
                    IshItemCollection itemCollection = compiler.ConvertImage2IshItemCollection(codePlug);
                    PbaObject SrcPba = cmpContext.SourcePBA;
                    // With a source PBA, the packed items are merged into its items, so blocks
                    // this compile did not produce are carried over; without one, the packed items
                    // alone form the codeplug.
                    if (SrcPba != null)
                    {
                        PostPackHandler(SrcPba.GetCodeplugInIshItemCollection(), itemCollection, packedPba);
                    }
                    else
                    {
                        packedPba.SetCodeplug(itemCollection);
                    }
                }

                // The result goes back through the context because the CompileTask callback
                // returns nothing.
                cmpContext.packedPBA = packedPba;
            }
            catch (Exception e)
            {
                // Writes the message to trace listeners and rethrows the same exception, so
                // Compile's wrapping still applies.
                Trace.WriteLine("Exception when compiling: " + e.Message);
                throw;
            }
            finally
            {
                sw.Stop();
                Loger.Info("**************End Compile in [" + sw.Elapsed.TotalSeconds + "s] *****************");
            }

            // EndCompile runs only when packing succeeded, since an exception leaves the method
            // before this line; it sets the PBA's CP version, removes the virtual CP fields and
            // applies the product's after-compile PBA fixup.
            EndCompile(cmpContext.InputBLDOC, cmpContext.packedPBA);
        }

        private void DecompileAction(CompileContext cmpContext)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            IBLDocument doc = cmpContext.InputBLDOC;
            // Splits the source PBA's Ish items into one byte buffer per partition, keyed by the
            // partition type's integer value, which is the form Unpack takes.
            IshItemCollection pbaData = cmpContext.SourcePBA.GetCodeplugInIshItemCollection();
            Dictionary<int, byte[]> partitonData = new Dictionary<int, byte[]>();

            CodeplugFormatConverter itemconverter = new CodeplugFormatConverter();

            Dictionary<PartitionType, ByteBufferStream> ret = itemconverter.Convert(pbaData);
            foreach (KeyValuePair<PartitionType, ByteBufferStream> kv in ret)
            {
                byte[] data = new byte[kv.Value.Length];

                data = kv.Value.GetBuffer();

                partitonData.Add((int)kv.Key, data);
            }


            try
            {
                CompileExecutor compiler = new CompileExecutor(cmpContext);
                // Pre-unpack, Unpack and post-unpack run in this order on one executor built from
                // the context.
                compiler.PreUnpackHandler();
                compiler.Unpack(partitonData);
                compiler.PostUnpackHandler();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                sw.Stop();
                Loger.Info("**************End DecompileAction in [" + sw.Elapsed.TotalSeconds + "s] *****************");
            }
            cmpContext.unpackedDOC = cmpContext.InputBLDOC;
        }

        /// <summary>
        /// Diagnostics switch named LogPacking, whose on/off state comes from the application's
        /// configured switches.
        /// </summary>
        private static BooleanSwitch LoggingSwitch = new BooleanSwitch("LogPacking", "Enable/disable logging of pack output");

        private void CompileCPDocAction(CompileContext cmpContext)
        {
            Loger.Info("**************Begin Compile CPDocument*****************");
            Stopwatch sw = new Stopwatch();
            sw.Start();

            try
            {
                CompileExecutor compiler = new CompileExecutor(cmpContext);
                // Generates a BL document for the radio set and virtual options described by the
                // context's MVO entry, and packs the CP document against it.
                IBLDocument bldoc = BLLoaderFactory.Instance(cmpContext.ProductFamily.Convert()).GenerateRadioSetAndVirtualOptionModel(cmpContext.MVOEntry);
                Codeplug codePlug = compiler.PackCPDocument(bldoc);

                IshItemCollection itemCollection = compiler.ConvertImage2IshItemCollection(codePlug);

                PbaObject packedPba = new PbaObject();
                packedPba.SetCodeplug(itemCollection);
                cmpContext.packedPBA = packedPba;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception when compiling: " + e.Message);
                throw;
            }
            finally
            {
                sw.Stop();
                Loger.Info("**************End Compile CPDocument in [" + sw.Elapsed.TotalSeconds + "s] *****************");
            }
            // Only the CP version is set on the result; unlike EndCompile, there are no virtual
            // fields to remove and no after-compile fixup.
            EndCompileCPDoc(cmpContext.CPDOC, cmpContext.packedPBA);
        }

        private void ConvertPBAAction(CompileContext cmpContext)
        {
            IshItemCollection pbaData = cmpContext.SourcePBA.GetCodeplugInIshItemCollection();

            Dictionary<int, byte[]> partitonData = new Dictionary<int, byte[]>();

            CodeplugFormatConverter itemconverter = new CodeplugFormatConverter();

            // Dictionary.Add would throw on a repeated key, but the converter's result is itself
            // keyed by partition type, so each key arrives once.
            Dictionary<PartitionType, ByteBufferStream> ret = itemconverter.Convert(pbaData);
            foreach (KeyValuePair<PartitionType, ByteBufferStream> kv in ret)
            {
                byte[] data = new byte[kv.Value.Length];

                data = kv.Value.GetBuffer();

                partitonData.Add((int)kv.Key, data);
            }


            try
            {
                CompileExecutor compiler = new CompileExecutor(cmpContext);
                cmpContext.CPDOC = compiler.ExportPBA2CPDoc(partitonData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        void BeginCompile(IBLDocument doc)
        {
            // Construct mode is set first, the virtual CP fields are added next, and the
            // after-packing fixup runs last, once those fields exist.
            CompileServiceHelper.SwitchDocToConstructMode(doc);

            AddVirtualCPFieldsForCompile(doc);

            CompileServiceHelper.ExecutePackingAfterFixup(doc, new FixupService());
        }

        void EndCompile(IBLDocument doc, PbaObject pba)
        {
            // Stores the CP version in the form the product's CompileManager formats for PBAs,
            // before the after-compile fixup runs.
            ProcessPBACPVersion(doc.ProductLine, doc.CodeplugVersion, pba);

            RemoveVirtualCPFields(doc);

            GetCompileManager(doc.ProductLine).PBAData_Fixup_AfterCompile(doc.ProductLine, doc.CodeplugVersion, pba);
        }

        void ProcessPBACPVersion(ProductFamily productFamily, string codeplugVersion, PbaObject pba)
        {
            // Overwrites any CP version already on the PBA with the manager's formatted string.
            pba.CodeplugData.CPVersion = GetCompileManager(productFamily).FormatCPVersionStrInPBA(productFamily, codeplugVersion);
        }

        void EndCompileCPDoc(ICPDocument doc, PbaObject pba)
        {
            ProcessPBACPVersion(doc.ProductFamily, doc.CodeplugVersion, pba);
        }

        void BeginDecompile(IBLDocument doc, PbaObject pba, DeviceInfo devInfo)
        {
            // Throws if the structure visitor fails, then validates the PBA and its required
            // blocks; no virtual field is added when either check throws.
            ValidateStructureOfBLDocument(doc);

            ValidatePBAAndObjectBlocks(doc.ProductLine, pba, devInfo);

            // Virtual fields are added here with structure-only traversals, unlike the compile
            // path, and the switch to construct mode follows.
            AddVirtualCPFieldsForDecompile(doc);

            CompileServiceHelper.SwitchDocToConstructMode(doc);
        }

        void EndDecompile(CompileContext context, PbaObject pba)
        {
            FixupService service = new FixupService();
            IBLDocument doc = context.unpackedDOC;
            // The document's CodeplugVersion is taken from the PBA first, so every fixup below
            // runs with the unpacked version already set.
            doc.CodeplugVersion = CompileUtility.GetPbaCPVersion(pba);

            Loger.Info("Executing pre unpacking fixup.");
            // The pre-unpacking fixup runs while the virtual CP fields are still present; they are
            // removed right after.
            CompileServiceHelper.ExecutePreUnpackingFixup(doc, service);

            RemoveVirtualCPFields(doc);

            Loger.Info("Applying MVO.");
            // Applies the MVO entry built from the PBA before unpacking, after the product's
            // license handling.
            ApplyMVO(doc, context.MVOEntry);

            PerformanceTracer tracer = new PerformanceTracer("ExecuteUnpackingFixup");
            tracer.StartWatch();
            Loger.Info("Executing unpacking fixup.");
            // The product's pre-unpack handling gets the context's callback service; the unpacking
            // fixup itself gets a fresh FixupService, so its messages are not kept in service.
            GetCompileManager(doc.ProductLine).PreUnpackFixupHandling(doc, context.CallbackService);
            CompileServiceHelper.ExecuteUnpackingFixup(doc, new FixupService());
            tracer.StopWatch();

            Loger.Info("Executing all valid constraints.");
            // Switches to edit mode with all constraints active, then runs the internal unpacking
            // fixup in that mode with the first FixupService.
            CompileServiceHelper.SwitchUnpackedDocToEditModeWithFullConstraints(doc);
            CompileServiceHelper.ExecuteInternalUnpackingFixupInEditMode(doc, service);

            // Visits the whole tree with ClearCPValueVisitor as the last step, after every fixup
            // has read the document.
            using (ClearCPValueVisitor visitor = new ClearCPValueVisitor())
            {
                doc.Root.Accept(visitor);
            }
        }

        void AddVirtualCPFieldsForDecompile(IBLDocument doc)
        {
            // Both visitors get the same VirtualCPFieldMap; nodes are added first and only then
            // are their reference fields initialized, and both passes walk structure only.
            VirtualCPFieldMap map = GetVirtualCPFieldMap(doc);
            using (AddVirtualCPNodeVisitor addVisitor = new AddVirtualCPNodeVisitor(map))
            {
                doc.Root.AcceptStructureOnly(addVisitor);
            }
            using (InitVirtuslCPRefFldVisitor initVisitor = new InitVirtuslCPRefFldVisitor(map, GetCompileManager(doc.ProductLine)))
            {
                doc.Root.AcceptStructureOnly(initVisitor);
            }
        }

        void AddVirtualCPFieldsForCompile(IBLDocument doc)
        {
            // On the compile path, nodes are added with a full traversal, reference fields are
            // initialized over structure and then over the full tree with one visitor, and
            // defaults are set last, after the fields exist.
            VirtualCPFieldMap map = GetVirtualCPFieldMap(doc);
            using (AddVirtualCPNodeVisitor addVisitor = new AddVirtualCPNodeVisitor(map))
            {
                doc.Root.Accept(addVisitor);
            }
            using (InitVirtuslCPRefFldVisitor initVisitor = new InitVirtuslCPRefFldVisitor(map, GetCompileManager(doc.ProductLine)))
            {
                doc.Root.AcceptStructureOnly(initVisitor);
                doc.Root.Accept(initVisitor);
            }
            using (SetDefValue4VirtualCPFldVisitor defValueVisitor = new SetDefValue4VirtualCPFldVisitor(map))
            {
                doc.Root.Accept(defValueVisitor);
            }
        }

        void RemoveVirtualCPFields(IBLDocument doc)
        {
            // Removal walks the full tree and then the structure only, each with its own visitor,
            // matching the two traversal kinds used when fields are added.
            VirtualCPFieldMap map = GetVirtualCPFieldMap(doc);
            using (RemoveVirtualCPNodeVisitor removeVisitor = new RemoveVirtualCPNodeVisitor(map))
            {
                doc.Root.Accept(removeVisitor);
            }
            using (RemoveVirtualCPNodeVisitor structureVisitor = new RemoveVirtualCPNodeVisitor(map))
            {
                doc.Root.AcceptStructureOnly(structureVisitor);
            }
        }

        void ApplyMVO(IBLDocument doc)
        {
            PerformanceTracer tracer = new PerformanceTracer("ApplyMVO");
            tracer.StartWatch();

            // Builds the MVO entry from the document itself, then does what the two-argument
            // overload does: license processing followed by applying the entry in unpacking mode.
            MVOEntry mvoEntry = MVOHandlerFactory.Instance(doc.ProductLine.Convert()).GetMVOEntryFromBLDocument(doc);
            GetCompileManager(doc.ProductLine).ProcessAppLicense(doc.ProductLine, mvoEntry);
            MVOHandlerFactory.Instance(doc.ProductLine.Convert()).ApplyMVO(doc, mvoEntry, ActionTypes.Unpacking);

            tracer.StopWatch();
        }

        void ApplyMVO(IBLDocument doc, MVOEntry mvoEntry)
        {
            PerformanceTracer tracer = new PerformanceTracer("ApplyMVO");
            tracer.StartWatch();

            GetCompileManager(doc.ProductLine).ProcessAppLicense(doc.ProductLine, mvoEntry);
            MVOHandlerFactory.Instance(doc.ProductLine.Convert()).ApplyMVO(doc, mvoEntry, ActionTypes.Unpacking);

            tracer.StopWatch();
        }

        /// <summary>
        /// 解码接口
        /// </summary>
        /// <param name="doc">原始BLdoc</param>
        /// <param name="pba">要解码的Pba</param>
        /// <returns>解码后的blDoc</returns>
        public IBLDocument Decompile(IBLDocument doc, PbaObject pba, DeviceInfo devInfo)
        {
            CompileContext context = null;
            Loger.Info("**************Begin Decompile*****************");
            try
            {
                doc.IsUnpacking = true;

                BeginDecompile(doc, pba, devInfo);

                // The context receives the device info, the MVO entry built from the PBA with the
                // context's own callback service, and the security partition version, all before
                // the task starts.
                context = new CompileContext(doc, pba, CompileActivity.Unpacking, null, null, devInfo);
                context.MVOEntry = GenerateMVOEntryFromPBA_Internal(pba, doc.ProductLine, context.CallbackService, devInfo);
                context.SecurityPartitionVersion = GetCompileManager(doc.ProductLine).GetSecurityPartitionVersion(doc.ProductLine, pba, devInfo, context.CallbackService);

                new CompileTask(context, DecompileAction).Run();
                EndDecompile(context, pba);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.CPSFailedToDecompile, e);
            }
            finally
            {
                doc.IsUnpacking = false;
                Loger.Info("**************End Decompile*****************");
            }

            return context.unpackedDOC;
        }

        /// <summary>
        /// Compile接口
        /// </summary>
        public PbaObject Compile(ICPDocument doc, PbaObject original_Pba, DeviceInfo original_DeviceInfo)
        {
            CompileContext context = null;
            try
            {
                context = new CompileContext(doc, CompileActivity.Packing);
                // The MVO entry comes from the original PBA only when both it and its device info
                // are given; with either missing, it is built from the CP document.
                if (original_Pba != null && original_DeviceInfo != null)
                {
                    context.MVOEntry = GenerateMVOEntryFromPBA(original_Pba, context.ProductFamily, original_DeviceInfo);
                }
                else
                {
                    context.MVOEntry = GenerateMVOEntryFromCPDocument(doc, context.CallbackService);
                }

                // CompileCPDocAction stores the packed PBA in the context, which is returned
                // below.
                new CompileTask(context, CompileCPDocAction).Run();
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.CPSFailedToCompile, e);
            }

            return context.packedPBA;
        }
        /// <summary>
        /// Convert Pba to ICPDocument
        /// </summary>
        public ICPDocument Decompile(ProductFamily productFamily, PbaObject pba, DeviceInfo devInfo)
        {
            try
            {
                // Checks version support and required blocks before building a context whose
                // layout version is read from the PBA; ConvertPBAAction stores the resulting CP
                // document in CPDOC.
                ValidatePBAAndObjectBlocks(productFamily, pba, devInfo);
                CompileContext context = new CompileContext(productFamily, pba, CompileActivity.Unpacking, GenerateMVOEntryFromPBA_Internal(pba, productFamily, null, devInfo)) { CPLayoutVersion = CompileUtility.GetPbaCPVersion(pba), ProductFamily = productFamily };
                new CompileTask(context, ConvertPBAAction).Run();
                return context.CPDOC;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Other failures are reported as PBACompileException.
                throw new CommonException(CommonErrorCode.PBACompileException, e);
            }
        }

        public string ConvertPBA2XML(PbaObject pba, ProductFamily productFamily, DeviceInfo devInfo)
        {
            try
            {
                ICPDocument doc = Decompile(productFamily, pba, devInfo);
                using (ExportCPDoc2XMLVisitor visitor = new ExportCPDoc2XMLVisitor())
                {
                    // Walks the CP document in its sorted item order and returns the XML the
                    // visitor built.
                    doc.AcceptWithSortedItems(visitor, null);
                    return visitor.CPXML;
                }
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.PBACompileException, e);
            }
        }

        public MVOEntry GenerateMVOEntryFromPBA(PbaObject pba, ProductFamily productFamily, DeviceInfo devInfo)
        {
            // Unlike the internal builder, this validates the PBA first, which also runs the
            // product's before-unpacking fixup on it.
            ValidatePBAObject(productFamily, pba);
            return GenerateMVOEntryFromPBA_Internal(pba, productFamily, null, devInfo);
        }

        public List<KeyValuePair<int, KeyValuePair<int, int>>> GetDynamicBlockSizeList(ProductFamily productFamily, string version)
        {
            // Each entry is (block type, (size, count)); only list and composite blocks are
            // considered, and only each block's first parameter set.
            List<KeyValuePair<int, KeyValuePair<int, int>>> result = new List<KeyValuePair<int, KeyValuePair<int, int>>>();
            try
            {
                foreach (CPLPartition tempPartition in CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(productFamily, version, null).PartitionList)
                {
                    GetCompileManager(productFamily).GetPartitionValueByName(productFamily, tempPartition.Type.ToString());
                    foreach (CPLBlock tempBlock in tempPartition.CPLBlockList)
                    {
                        // A block with an empty parameter list throws on index 0, and the failure
                        // is reported as PBACompileException.
                        if (tempBlock.CPBlkParamList[0] is CPLListBlock)
                        {
                            CPLListBlock tempListBlock = tempBlock.CPBlkParamList[0] as CPLListBlock;
                            // A list block whose minimum and maximum block counts differ adds its
                            // header entry with count 0.
                            if (tempBlock.CPBlkParamList[0].MinBlockNum != tempBlock.CPBlkParamList[0].MaxBlockNum)
                            {
                                result.Add(new KeyValuePair<int, KeyValuePair<int, int>>(tempListBlock.IshType, new KeyValuePair<int, int>(tempListBlock.headerDataAreaSize, 0)));
                            }
                            // Every list block adds its listlet entry: size is listEntrySize plus
                            // 8, and count is ListCapacity divided by ListletCapacity with integer
                            // division. Example: listEntrySize 24, ListCapacity 100 and
                            // ListletCapacity 16 give (ListLetType, (32, 6)). A ListletCapacity of
                            // 0 throws and is reported as PBACompileException.
                            result.Add(new KeyValuePair<int, KeyValuePair<int, int>>(tempListBlock.ListLetType, new KeyValuePair<int, int>(tempListBlock.listEntrySize + 8, tempListBlock.ListCapacity / tempListBlock.ListletCapacity)));
                        }
                        else if (tempBlock.CPBlkParamList[0] is CPLCompositeBlock)
                        {
                            // A composite block is listed only when its block count can vary, with
                            // its BlockSize and count 0.
                            if (tempBlock.CPBlkParamList[0].MinBlockNum != tempBlock.CPBlkParamList[0].MaxBlockNum)
                                result.Add(new KeyValuePair<int, KeyValuePair<int, int>>(tempBlock.CPBlkParamList[0].IshType, new KeyValuePair<int, int>(tempBlock.CPBlkParamList[0].BlockSize, 0)));
                        }
                    }
                }
                return result;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.PBACompileException, e);
            }
        }

        public List<ICPFieldData> ExtractFieldValueFromPBA(ProductFamily productFamily, PbaObject pba, string fieldName, DeviceInfo devInfo)
        {
            // Validates and fixes up the PBA, then extracts the values through a new
            // CallbackService for the family.
            ValidatePBAObject(productFamily, pba);

            CallbackService service = new CallbackService(productFamily);
            return service.ExtractFieldValueFromPBA(productFamily, pba, fieldName, devInfo);
        }

        public List<DataBlockType> GetDataBlockTypeList(ProductFamily productFamily, BLVersion blVersion)
        {
            try
            {
                List<DataBlockType> result = new List<DataBlockType>();
                // Uses the CP layout named by the BL version's string form.
                foreach (CPLPartition tempPartition in CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(productFamily, blVersion.ToString(), null).PartitionList)
                {
                    // Each block yields its IshType under the partition's value cast to byte; list
                    // blocks add a second entry for their listlet type. Example: partition value 2
                    // with a list block of IshType 10 and listlet type 11 gives (2, 10) and (2,
                    // 11).
                    byte tempType = (byte)GetCompileManager(productFamily).GetPartitionValueByName(productFamily, tempPartition.Type.ToString());
                    foreach (CPLBlock tempBlock in tempPartition.CPLBlockList)
                    {
                        result.Add(new DataBlockType(tempType, (ushort)tempBlock.CPBlkParamList[0].IshType));
                        if (tempBlock.CPBlkParamList[0] is CPLListBlock)
                        {
                            result.Add(new DataBlockType(tempType, (ushort)(tempBlock.CPBlkParamList[0] as CPLListBlock).ListLetType));
                        }
                    }
                }
                return result;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Failures here are reported as CPSFailedToUnpack.
                throw new CommonException(CommonErrorCode.CPSFailedToUnpack, e);
            }
        }

        public int GetCodeplugImageSize(IBLDocument doc)
        {
            try
            {
                // Returns -1 for a null document or a null PBA; otherwise returns the total size
                // in bits of every data block.
                if (doc == null)
                {
                    return -1;
                }
                int result = 0;
                // Runs a full compile, spell check included, so a failed spell check throws
                // SpellingCheckFailed instead of returning a size.
                PbaObject pba = Compile(doc);
                if (pba == null)
                {
                    return -1;
                }
                foreach (DataPartition tempPartition in pba.CodeplugData.DataPartitions)
                {
                    foreach (DataBlock tempBlock in tempPartition.DataBlocks)
                    {
                        // Sums bit lengths across all partitions; for example, blocks of 256 and
                        // 128 bits give 384.
                        result += tempBlock.LegthInBits;
                    }
                }
                return result;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.PBACompileException, e);
            }
        }
        public List<ValidationFieldsItem> PopulateValidationFields(List<ValidationInformation> ValidationInfoList,
            ProductFamily productFamily, PbaObject Pba, DeviceInfo devInfo)
        {
            try
            {
                List<ValidationFieldsItem> validationItems = new List<ValidationFieldsItem>();

                // Returns an empty list when there is nothing to validate or no PBA, without
                // building an executor.
                if (ValidationInfoList.Count == 0 || Pba == null)
                    return validationItems;
                // One unpacking executor, built with the PBA's MVO entry, serves every
                // ValidationInformation.
                CompileExecutor compiler = new CompileExecutor(
                   new CompileContext(null, Pba, CompileActivity.Unpacking, GenerateMVOEntryFromPBA_Internal(Pba, productFamily, null, devInfo)) { ProductFamily = productFamily });
                foreach (ValidationInformation info in ValidationInfoList)
                {
                    try
                    {
                        List<ValidationField> fields = compiler.GetValidateFieldFromPBA(Pba, info);
                        foreach (ValidationField vf in fields)
                        {
                            // Copies the info's BypassMissing flag onto each field produced for
                            // it.
                            vf.BypassMissing = info.BypassMissing;
                        }
                        ValidationFieldsItem item = new ValidationFieldsItem()
                        {
                            Name = info.Name,
                            validationFieldList = fields
                        };
                        validationItems.Add(item);
                    }
                    catch (Exception)
                    {
                        // A failure for any one item ends the whole call; non-CommonException
                        // failures are reported as CPSFailedToUnpack.
                        throw;
                    }
                }
                return validationItems;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.CPSFailedToUnpack, e);
            }
        }

        public bool IsSupportedCPVersion(ProductFamily productFamily, string cpV)
        {
            // Checks cpV against the family's supported versions from PFVersionMap rather than
            // through the CompileManager checks used elsewhere.
            return CallbackService.IsSupportedCPVersion(PFVersionMap.Instance.GetSupportedVersions(productFamily), cpV);
        }

        /// <summary>
        /// 获得支持的最低CP Version.
        /// </summary>
        public string GetMinimalSupportedCPVersion(ProductFamily productFamily)
        {
            return CompileServiceHelper.GetMinimalSupportedVersion(productFamily);
        }

        public void Init()
        {
        }

        /// <summary>
        /// Internal constructor, so instances can be created only within this assembly.
        /// </summary>
        internal CompileService()
        {
        }

        private void GenerateInvalidItems(IBLDocument doc, SpellCheckResult result, FixupService msgSender)
        {
            // Collects each invalid node's error, except RC_TXLOWPWR1 on the Dragon and LearJet
            // product lines, which is left out of the result.
            var nodesList = doc.GetInvalidNodeList();
            foreach (INode node in nodesList)
            {
                if (node.Name == "RC_TXLOWPWR1" &&
                    (doc.ProductLine == ProductFamily.Dragon || doc.ProductLine == ProductFamily.LearJet))
                {
                    continue;
                }
                result.ResultItems.Add(node.InvalidError);
            }

            // Fixup messages are appended after the node errors.
            foreach (CPSMessage message in msgSender.Messages)
            {
                result.ResultItems.Add(message);
            }

            // Passed is taken from NoError only after both lists are filled, and the result is
            // then logged.
            result.Passed = result.NoError;

            LogSpellCheckResult(result);
        }

        private void LogSpellCheckResult(SpellCheckResult result)
        {
            Loger.Info("SpellCheck Result:   " + (result.Passed ? "Passed." : "Failed."));

            foreach (CPSMessage msg in result.ResultItems)
            {
                // Any level other than Error is logged as a warning.
                var errOrWarning = msg.MessageLevel == MessageLevel.Error ? "Error: " : "Warning: ";
                Loger.Info(errOrWarning + msg.ItemPath + " = " + msg.ItemValue + "    " + msg.MsgCode);
            }
        }

        private bool ValidateStructureOfBLDocument(IBLDocument doc)
        {
            // Returns true or throws a plain Exception; callers never see false.
            using (ValidateBLDocStructureVisitor visitor = new ValidateBLDocStructureVisitor())
            {
                doc.Root.Accept(visitor);
                if (!visitor.Passed)
                {
                    throw new Exception("Invalid structure of BLDocument");
                }
            }
            return true;
        }

        private bool ValidatePBAObject(ProductFamily productFamily, PbaObject pba)
        {
            // A PBA without CodeplugData or a CP version throws a plain Exception.
            if (pba.CodeplugData == null || pba.CodeplugData.CPVersion == null)
            {
                throw new Exception("Invalid PBA");
            }

            string cpVersion = CompileUtility.GetPbaCPVersion(pba);
            ValidateCPVersion(productFamily, cpVersion);

            // Block parameters from the layout are passed with the PBA itself to the product's
            // before-unpacking fixup, so validation also runs a fixup on the PBA.
            Dictionary<int, BlockParamData> blockParams = CompileMetadataServiceSingleton.Instance.CPLayout.GetBlockParamDataFromCPLayout(productFamily, cpVersion, string.Empty);
            GetCompileManager(productFamily).PBAData_Fixup_BeforeUnpacking(productFamily, pba, blockParams);
            return true;
        }

        private bool ValidatePBAAndObjectBlocks(ProductFamily productFamily, PbaObject pba, DeviceInfo devInfo)
        {
            ICallbackService service = new CallbackService(productFamily);
            ValidatePBAObject(productFamily, pba);

            // Required blocks are checked only when the PBA's raw CPVersion string, not the
            // derived one, is supported for compile; otherwise the basic PBA check alone applies.
            if (GetCompileManager(productFamily).IsSupportedCPVersionForCompile(productFamily, pba.CodeplugData.CPVersion, service))
            {
                ValidateCodeplugData(productFamily, pba, service, devInfo);
            }
            return true;
        }

        private void ValidateCodeplugData(ProductFamily productFamily, PbaObject pba, ICallbackService cbService, DeviceInfo devInfo)
        {
            // The required block type list comes from the layout for the MVO entry's family,
            // version and ID string.
            MVOEntry mvoEntry = GetCompileManager(productFamily).BuildMVOEntryFromPBA(productFamily, pba, cbService, devInfo);
            List<int> requiredBlockTypes = CompileMetadataServiceSingleton.Instance.CPLayout.GetBlockTpyeListMustContainOne(mvoEntry.Productfamily, mvoEntry.Version.ToString(), mvoEntry.IDString);

            foreach (DataPartition partition in pba.CodeplugData.DataPartitions)
            {
                foreach (DataBlock block in partition.DataBlocks)
                {
                    // Each block present removes one matching entry; for example, required [5, 7]
                    // and blocks 5, 5 leave [7].
                    if (requiredBlockTypes.Contains((int)block.BlockType))
                    {
                        requiredBlockTypes.Remove((int)block.BlockType);
                    }
                }
            }

            // Throws only when the product's own block check fails and some required type is still
            // missing, so an empty list always passes and the manager can accept a PBA with
            // missing types.
            if (!GetCompileManager(productFamily).ValidateCodeplugBlockType(productFamily, requiredBlockTypes, pba, cbService) && requiredBlockTypes.Count != 0)
            {
                throw new Exception(" a lack of some blocks which must be contained one !");
            }
        }

        private void ValidateCPVersion(ProductFamily productFamily, string cpVersion)
        {
            if (!GetCompileManager(productFamily).IsSupportedCPVersionForDecompile(productFamily, cpVersion, new CallbackService(productFamily)))
            {
                throw new CommonException(CommonErrorCode.UnsupportedCPVersion);
            }
        }

        private void ValidateBLDocument(IBLDocument doc)
        {
            // Applies the compile support check to the document's own CodeplugVersion.
            if (!GetCompileManager(doc.ProductLine).IsSupportedCPVersionForCompile(doc.ProductLine, doc.CodeplugVersion, new CallbackService(doc.ProductLine)))
            {
                throw new CommonException(CommonErrorCode.InvalidBLDocumentToPack);
            }
        }

        private CMDBLLLogicManager GetCMDBLLLogicManager(ProductFamily productFamily)
        {
            // Resolves the product's RF handler service through the factory on each call.
            return RFHandlerServiceFactory.Instance.GetRFHandlerService(productFamily).GetCMDBLLLogicManager();
        }

        private CompileManager GetCompileManager(ProductFamily productFamily)
        {
            // Resolves the product's RF handler service through the factory on each call.
            return RFHandlerServiceFactory.Instance.GetRFHandlerService(productFamily).GetCompileManager();
        }

        private VirtualCPFieldMap GetVirtualCPFieldMap(IBLDocument doc)
        {
            // The virtual field map comes from the product line's compile settings.
            return CompileMetadataServiceSingleton.Instance.GetCompileSettingService(doc.ProductLine).GetVirtualCPFieldMap();
        }

        private string ExtractModelNumberFromPBA(ProductFamily productFamily, PbaObject pba, DeviceInfo devInfo)
        {
            ValidatePBAObject(productFamily, pba);
            // Returns the model number of the MVO entry built from the PBA.
            return GenerateMVOEntryFromPBA(pba, productFamily, devInfo).ModelNumber;
        }

        private MVOEntry GenerateMVOEntryFromPBA_Internal(PbaObject pba, ProductFamily productFamily, ICallbackService service, DeviceInfo devInfo)
        {
            PerformanceTracer sw = new PerformanceTracer("GenerateMVOEntryFromPBA_Internal");
            sw.StartWatch();

            try
            {
                if (service == null)
                {
                    service = new CallbackService(productFamily);
                }

                return GetCompileManager(productFamily).BuildMVOEntryFromPBA(productFamily, pba, service, devInfo);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Failures other than CommonException become PBACompileException; the tracer stops
                // in finally either way.
                throw new CommonException(CommonErrorCode.PBACompileException, e);
            }
            finally
            {
                sw.StopWatch();
            }
        }

        private MVOEntry GenerateMVOEntryFromCPDocument(ICPDocument doc, ICallbackService service = null)
        {
            PerformanceTracer sw = new PerformanceTracer("GenerateMVOEntryFromCPDocument");
            sw.StartWatch();

            try
            {
                // A null service is replaced by a new CallbackService for the CP document's
                // product family.
                if (service == null)
                    service = new CallbackService(doc.ProductFamily);

                return GetCompileManager(doc.ProductFamily).BuildMVOEntryFromCPDocument(doc, service);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.PBACompileException, e);
            }
            finally
            {
                sw.StopWatch();
            }
        }

        void ExecuteCompileCallbackForSpellCheck(ExecuteCallbackFunc callback, IBLDocument doc, FixupService msgSender, SpellCheckResult result)
        {
            try
            {
                // The callback receives the shared FixupService, so the messages it records reach
                // GenerateInvalidItems.
                callback(doc, msgSender);
            }
            catch (Exception e)
            {
                Trace.WriteLine("SpellCheck exception: " + e.Message);

                // An exception becomes one Error-level message with no item and the
                // CPSFailedToPack code; the exception text goes only to trace.
                var msg = new CPSMessage(null, MessageLevel.Error, CPSErrorCodes.CPSFailedToPack);

                result.ResultItems.Add(msg);
            }
        }
        /// <summary>
        /// Directory of the executing assembly, taken from its CodeBase URI as a local file path
        /// and computed once during type initialization.
        /// </summary>
        internal static readonly string AssPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
    }
}
