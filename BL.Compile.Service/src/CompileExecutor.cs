/*
 * Bridges a business-level document and a radio codeplug image in both directions, driven by a
 * layout chosen for the product family, layout version and MVO entry. Pack, Unpack, PackCPDocument
 * and ExportPBA2CPDoc follow the same path: group raw partition bytes by PartitionType, build a
 * Codeplug whose partitions carry block layouts and re-assembled images, fill the shared CP
 * document with block types, then hand everything to a Packer or Unpacker. PrePackHandler and
 * PostUnpackHandler run the value-conversion visitors around packing and unpacking. Further
 * helpers read single fields or validation ranges out of a PBA, build bool-field blocks, and
 * answer layout questions by block type or name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using EntityFramework = Pritatro.CommonCPS.Server.EntityModel;

using BL.Compile.Core;
using BL.Compile.Core.Interface;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;
using BL.Compile.Interface;
using BL.Compile.Interface.DataContract;
using BL.Compile.Interface.Security;
using BL.Compile.Service.CPVisitor;
using BL.Compile.Engine;
using BL.Compile.Definitions;
using BL.Compile.Definitions.CPElement;
using BL.Compile.Metadata.Service;
using BL.Compile.Service.Utility;
using BL.Compile.Data;
using BL.Constructor.Service;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.Interface;
using Pba = Pritatro.Common.Communication.Pba;
using CommonUtil = Pritatro.Common.Communication.CommonUtil;
using BL.Compile.Service.Callback;
using BL.Compile.Service.BLVisitors;
using BL.RFHooks;
using System.Globalization;
using BL.Utility;
using BL.Compile.Service.Visitors;
namespace BL.Compile.Service
{
    /// <summary>
    /// Holds one compile context together with the layouts and endianness resolved from it in the
    /// constructor. Every other member reads these, and most of them also read or write the
    /// context's CP document and BL document.
    /// </summary>
    public class CompileExecutor
    {
        #region Members
        /// <summary>
        /// Directory holding the executing assembly, derived by turning its CodeBase URI into a
        /// local path.
        /// </summary>
        internal static readonly string AssPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        /// <summary>
        /// Product-family services from the RF handler: partition naming, endianness, checksum
        /// rules and ISH indicator flags.
        /// </summary>
        CompileManager compileManager;
        CompileContext compileContext;
        /// <summary>
        /// Versioned layout for this product family, MVO and layout version. It decides which
        /// blocks and fields each partition gets.
        /// </summary>
        CPLayout cpLayout;
        /// <summary>
        /// Family-wide standard layout, passed to every Codeplug, Unpacker and PBA read.
        /// </summary>
        CPLayout_Standard _cpLayoutStd;
        /// <summary>
        /// Starts as true but is always overwritten in the constructor from the product family.
        /// </summary>
        private bool isBigEndian = true;// read from RFMetadata
        #endregion

        #region Constructform pack/unpa

        /// <summary>
        /// Resolves everything the other members share. The layout lookup passes the MVO entry's
        /// IDString, or an empty string when the context has no MVO entry.
        /// </summary>
        public CompileExecutor(CompileContext cmpContext)
        {
            compileManager = cmpContext.RFHandlerService.GetCompileManager();
            compileContext = cmpContext;

            cpLayout = CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(compileContext.ProductFamily,
                compileContext.CPLayoutVersion, compileContext.MVOEntry == null ? string.Empty : compileContext.MVOEntry.IDString);
            _cpLayoutStd = (CPLayout_Standard)compileManager.GetCPLayoutStdByProductFamilty(compileContext.ProductFamily);

            isBigEndian = compileManager.IsBigEndian(compileContext.ProductFamily);
        }
        #endregion
        /// <summary>
        /// Wraps each partition's image buffer in a MemoryStream keyed by the family's numeric
        /// partition value. SetLength trims the stream to the image length, because GetBuffer can
        /// return a backing array longer than the written data.
        /// </summary>
        internal Dictionary<int, MemoryStream> ConvertCP2StreamMap(Codeplug codeplug)
        {
            Dictionary<int, MemoryStream> cps = new Dictionary<int, MemoryStream>();
            MemoryStream stream = null;
            MemoryStream addedStream = null;
            List<MemoryStream> readonlyStreams = new List<MemoryStream>();
            // If creating, resizing or adding a stream throws, including on a duplicate partition
            // value, the finally block closes that stream and every stream already added before
            // the exception propagates. Streams added successfully are returned open and belong to
            // the caller.
            foreach (Partition p in codeplug.Partitions)
            {
                try
                {
                    stream = new MemoryStream(p.Image.GetBuffer());
                    stream.SetLength(p.Image.Length);
                    int partitionV = compileManager.GetPartitionValueByName(compileContext.ProductFamily, p.PartitionType.ToString());
                    cps.Add(partitionV, stream);
                    addedStream = stream;
                    // Clearing stream marks the add as successful, so the finally block keeps the
                    // stream open and only records it.
                    stream = null;
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Close();
                        foreach (MemoryStream readonlyStream in readonlyStreams)
                        {
                            readonlyStream.Close();
                        }
                    }
                    else
                    {
                        readonlyStreams.Add(addedStream);
                    }
                }
            }
            return cps;
        }
        /// <summary>
        /// Returns false and leaves the PBA untouched when the family needs no post-processing.
        /// Otherwise it passes the codeplug's partition streams to the family-specific handler and
        /// returns true.
        /// </summary>
        internal bool SpecialHandlingOnCompileResult(Codeplug codeplug, Pritatro.Common.Communication.Pba.PbaObject pba)
        {
            if (!compileManager.RequireSpecialHandlingOnCompileResult(compileContext.ProductFamily))
            {
                return false;
            }

            Dictionary<int, MemoryStream> cps = ConvertCP2StreamMap(codeplug);
            compileManager.SpecialHandlingOnCompileResult(compileContext.ProductFamily, pba, cps);
            return true;
        }

        /// <summary>
        /// Turns the codeplug's partition images into an ISH item collection, using the family byte
        /// order.
        /// </summary>
        internal CommonUtil.IshItemCollection ConvertImage2IshItemCollection(Codeplug codeplug)
        {
            Dictionary<int, MemoryStream> cps = ConvertCP2StreamMap(codeplug);
            CodeplugFormatConverter convert = new CodeplugFormatConverter();
            return convert.Convert(cps, isBigEndian);
        }

        /// <summary>
        /// Builds a codeplug from the BL document. When a source PBA exists, its current partition
        /// contents are the starting images. Otherwise four empty partitions are used. The CP
        /// document must be filled before the Packer is created, because the packer and the context
        /// finder read it. The field-block map from that step is stored on the context.
        /// </summary>
        public Codeplug Pack()
        {
            Pba.PbaObject sourcePBA = compileContext.SourcePBA;
            Dictionary<PartitionType, ByteBufferStream> partitions = null;
            if (sourcePBA != null)
            {
                partitions = new CodeplugFormatConverter().Convert(sourcePBA.GetCodeplugInIshItemCollection());
            }
            else
            {
                // Fresh starting images for a codeplug with no source PBA. CreateCodeplug drops
                // any of these partitions that have no layout blocks.
                partitions = new Dictionary<PartitionType, ByteBufferStream>(){
                    { PartitionType.Secure, new ByteBufferStream() },
                    { PartitionType.Normal, new ByteBufferStream() },
                    { PartitionType.Program, new ByteBufferStream() },
                    { PartitionType.Boot, new ByteBufferStream() }
                };
            }
            Codeplug cp = CreateCodeplug(partitions);
            compileContext.FieldBlkMap = CreateCPDocument(cp, compileContext.CPDOC);
            Packer packer = CreatePacker(compileContext.CPDOC, new ContextFinder(compileContext, compileManager));
            packer.PackBLDoc2PBA(cp, compileContext.InputBLDOC);
            return cp;
        }

        /// <summary>
        /// Reads raw partitions from a radio into the context's BL document. Each integer key is
        /// mapped to a PartitionType through the family table. Unknown types throw, and Tuning
        /// partitions are skipped. A duplicate mapped type makes Dictionary.Add throw.
        /// </summary>
        public void Unpack(Dictionary<int, byte[]> rawPartitions)
        {
            Dictionary<PartitionType, ByteBufferStream> partitions = new Dictionary<PartitionType, ByteBufferStream>();
            foreach (KeyValuePair<int, byte[]> it in rawPartitions)
            {
                PartitionType pt = (PartitionType)compileManager.GetPartitionNameByValue(compileContext.ProductFamily, it.Key);
                ValiadtePartitionType(pt);
                if (pt != PartitionType.Tuning)
                {
                    partitions.Add(pt, new ByteBufferStream(it.Value));
                }

            }
            Codeplug cp = CreateCodeplug(partitions);
            // The CP document has to describe every block before the unpacker reads field values
            // through it. The returned field-block map is not kept here, unlike in Pack.
            CreateCPDocument(cp, compileContext.CPDOC);
            Unpacker unpacker = CreateUnpacker(compileContext.CPDOC, new ContextFinder(compileContext, compileManager));
            unpacker.Unpack(cp, compileContext.InputBLDOC);
            // Stamps the unpacked document with the layout version that was used to read it.
            compileContext.InputBLDOC.CodeplugVersion = compileContext.CPLayoutVersion;
        }
        /// <summary>
        /// Packs from the CP document only, always starting from four empty partitions. The CP
        /// document is rebuilt only when it is not ready yet, so a document filled by an earlier
        /// call is reused together with its existing field-block map.
        /// </summary>
        public Codeplug PackCPDocument(IBLDocument bldoc_onlyMVO)
        {
            Dictionary<PartitionType, ByteBufferStream> partitions = null;
            partitions = new Dictionary<PartitionType, ByteBufferStream>(){
                    { PartitionType.Secure, new ByteBufferStream() },
                    { PartitionType.Normal, new ByteBufferStream() },
                    { PartitionType.Program, new ByteBufferStream() },
                    { PartitionType.Boot, new ByteBufferStream() }
                };
            Codeplug cp = CreateCodeplug(partitions);
            // The cast assumes the context holds a CPDocument. The IsReady check is what lets
            // repeated calls skip the layout walk in CreateCPDocument.
            if (!(compileContext.CPDOC as CPDocument).IsReady())
            {
                compileContext.FieldBlkMap = CreateCPDocument(cp, compileContext.CPDOC);
            }
            Packer packer = CreatePacker(compileContext.CPDOC, new ContextFinder(compileContext, compileManager));
            packer.PackCPDoc2PBA(cp, bldoc_onlyMVO);
            return cp;
        }



        /// <summary>
        /// Same partition grouping as Unpack, but Tuning partitions are kept. The result is the
        /// exported CP document rather than an update to the BL document, and the unpacker is built
        /// without a context finder.
        /// </summary>
        public ICPDocument ExportPBA2CPDoc(Dictionary<int, byte[]> rawPartitions)
        {
            Dictionary<PartitionType, ByteBufferStream> partitions = new Dictionary<PartitionType, ByteBufferStream>();
            foreach (KeyValuePair<int, byte[]> it in rawPartitions)
            {
                PartitionType pt = (PartitionType)compileManager.GetPartitionNameByValue(compileContext.ProductFamily, it.Key);
                ValiadtePartitionType(pt);
                partitions.Add(pt, new ByteBufferStream(it.Value));
            }
            Codeplug cp = CreateCodeplug(partitions);
            CreateCPDocument(cp, compileContext.CPDOC);
            var unpack = CreateUnpacker(compileContext.CPDOC, null);
            return unpack.ExportCPDocument(cp);
        }
        #region Private
        /// <summary>
        /// Packer with a CRC-16 generator and the family checksum rule. The rule is looked up again
        /// on each call.
        /// </summary>
        private Packer CreatePacker(ICPDocument cpD, IContextHelper fieldFinder)
        {
            return new Packer(new Crc16Generator(), cpD, fieldFinder, isBigEndian, compileManager.ChecksumValidation(compileContext.ProductFamily));
        }

        /// <summary>
        /// Unpacker mirrors CreatePacker but also needs the standard layout. It takes a
        /// ContextFinder directly, which may be null as in ExportPBA2CPDoc.
        /// </summary>
        private Unpacker CreateUnpacker(ICPDocument cpd, ContextFinder finder)
        {
            return new Unpacker(cpd, finder, _cpLayoutStd, isBigEndian, compileManager.ChecksumValidation(compileContext.ProductFamily));
        }

        /// <summary>
        /// Builds a codeplug from the standard layout and adds a partition for each buffer whose
        /// type has at least one non-empty block layout. A null dictionary yields a codeplug with
        /// no partitions, which ConvertPBA2Codeplug relies on. If anything throws, the half-built
        /// codeplug is disposed. On success, ownership passes to the caller.
        /// </summary>
        private Codeplug CreateCodeplug(Dictionary<PartitionType, ByteBufferStream> bufferedPartitions)
        {
            Codeplug result = null;
            Codeplug codeplug = null;
            try
            {
                codeplug = new Codeplug(_cpLayoutStd);
                if (bufferedPartitions != null)
                {
                    foreach (KeyValuePair<PartitionType, ByteBufferStream> bp in bufferedPartitions)
                    {
                        Partition partition = CreatePartitionLayout(bp.Key, bp.Value);
                        // CreatePartitionLayout returns null when the layout has no partition of
                        // this type. A partition whose blocks all lack fields ends up with no
                        // layouts. In both cases the buffer is silently left out of the codeplug.
                        if (partition != null && partition.Layouts != null && partition.Layouts.Count > 0)
                        {
                            codeplug.Partitions.Add(partition);
                        }
                    }
                }

                result = codeplug;
                // Nulling the local tells the finally block that the codeplug was handed back and
                // must not be disposed.
                codeplug = null;
            }
            finally
            {
                if (codeplug != null)
                {
                    codeplug.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the first layout partition of the requested type and builds a Partition around the
        /// source stream. It then replaces the image with a new stream holding only the items the
        /// layout knows. Items are grouped in layout block order, with each block's header items
        /// followed by its list-let items. Items of types with no field-bearing block are dropped.
        /// Returns null when no layout partition matches.
        /// </summary>
        private Partition CreatePartitionLayout(PartitionType partitionType, ByteBufferStream stream)
        {
            Partition partition = null;
            bool existed = false;
            ByteBufferStream imageStream = null;
            ByteBufferStream targetByteStream = null;
            // Collects images from earlier iterations. If building a later one throws, the finally
            // block closes them along with the unfinished target stream.
            List<ByteBufferStream> disposeStreams = new List<ByteBufferStream>();
            foreach (CPLPartition cpPartition in cpLayout.PartitionList)
            {
                try
                {
                    if (cpPartition.Type != partitionType)
                        continue;

                    existed = true;
                    var accessRight = cpPartition.AccessRight;
                    var containISHIndicator = compileManager.ContainIshIndicatorByPartition(compileContext.ProductFamily, partitionType.ToString());
                    // The partition starts with the caller's raw stream as its image. That stream
                    // is the source the copy steps below read from.
                    partition = new Partition(partitionType, accessRight, stream, containISHIndicator);
                    targetByteStream = new ByteBufferStream();
                    foreach (CPLBlock block in cpPartition.CPLBlockList)
                    {
                        StructureLayout structure = CreateBlockLayout(block, partition, cpPartition.ProductLine);
                        if (structure != null)
                        {
                            // Copies every item of the block's own ISH type, which is the header
                            // type for lists. This runs only when the block has at least one
                            // field.
                            this.CopyBlockContentFromStream(stream, block.CPBlkParamList[0].IshType, targetByteStream);

                            if (structure is ListLayout)
                            {
                                // List blocks also store separate list-let items. Those are copied
                                // right after the header items so each block's items stay together
                                // in the new image.
                                this.CopyBlockContentFromStream(stream, (block.CPBlkParamList[0] as CPLListBlock).ListLetType, targetByteStream);
                            }
                            partition.Layouts.Add(structure);
                            Loger.Debug("Added Block " + block.Name);
                        }

                    }
                    // Switches the partition image from the raw input to the filtered copy.
                    partition.Image = targetByteStream;
                    imageStream = targetByteStream;
                    // Clearing targetByteStream tells the finally block that the image was kept.
                    // It is not closed.
                    targetByteStream = null; //  cancel the memoryClean operation.
                    break;
                }
                finally
                {
                    if (targetByteStream != null)
                    {
                        targetByteStream.Close();
                        foreach (ByteBufferStream disposeStream in disposeStreams)
                        {
                            disposeStream.Close();
                        }
                    }
                    else
                    {
                        disposeStreams.Add(imageStream);
                    }
                }
            }
            return partition;
        }

        /// <summary>
        /// Builds a composite or list layout from the block's first parameter and fills it with
        /// field layouts. The singleton rule depends on family flags. For MTORADIO or QUANTAR, a
        /// composite is a singleton when its MinBlockNum is not 0. For other families, a composite
        /// is a singleton when MaxBlockNum is at most 1, except one APXCP ISH type that is forced
        /// to non-singleton. List headers are never singletons. Returns null when the block has no
        /// fields at all.
        /// </summary>
        private StructureLayout CreateBlockLayout(CPLBlock block, Partition partition, CommonDBConstants.ProductFamily productFamily)
        {
            bool isComposite = false;
            StructureLayout structureLayout = default(StructureLayout);
            CPLBlockParameter param = block.CPBlkParamList[0];
            bool isSingleton = false;
            if ((productFamily & CommonDBConstants.ProductFamily._MTORADIO) == CommonDBConstants.ProductFamily._MTORADIO || (productFamily & CommonDBConstants.ProductFamily._QUANTAR) == CommonDBConstants.ProductFamily._QUANTAR)
            {
                if (param is CPLCompositeBlock && param.MinBlockNum != 0)
                {
                    isSingleton = true;
                }
            }
            else if (param is CPLCompositeBlock)
            {
                if (param.MaxBlockNum <= 1)
                {
                    isSingleton = true;
                }
                // An APXCP exception to the MaxBlockNum rule. It overrides the singleton flag set
                // just above for that single ISH type.
                if ((productFamily & CommonDBConstants.ProductFamily._APXCP) == CommonDBConstants.ProductFamily._APXCP && ((CPLCompositeBlock)param).IshType == 0xE82)
                {
                    isSingleton = false;
                }
            }

            if (param is CPLCompositeBlock)
            {
                CPLCompositeBlock composite = param as CPLCompositeBlock;
                CompositeType type = new CompositeType(block.Name, composite.IshType, isSingleton);
                structureLayout = new CompositeLayout(block.Name, type, composite.BlockSize);
                isComposite = true;
            }
            else
            {
                // Any parameter that is not composite is treated as a list block. The list's
                // header and list-let ISH types and its capacities come from that list parameter.
                CPLListBlock list = param as CPLListBlock;
                ListHeaderType headerType = new ListHeaderType(list.ListHeaderName, list.ListHeaderType, isSingleton);
                ListListletType letType = new ListListletType(list.ListLetName, list.ListLetType);
                bool canBeEmpty = false;
                // A list whose minimum block count is 0 may have no header instance in the
                // codeplug.
                if (list.MinBlockNum == 0)
                {
                    canBeEmpty = true;
                }
                structureLayout = new ListLayout(block.Name, headerType, letType,
                    list.ListCapacity, list.HeaderCapacity, list.ListletCapacity,
                    list.headerDataAreaSize, list.listEntrySize, list.allowEmptyList, canBeEmpty);
            }
            // A positive StartID seeds the partition's ID tracker for the layout's first ISH type.
            // For a list, that is the header type.
            if (param.StartID > 0)
                partition.IdTracker.Add(structureLayout.IshTypes[0], param.StartID);

            bool atLeastHasOneField = false;
            // Header fields are added to the list header's data area, so header field lists are
            // expected only on list blocks.
            if (block.CPLHeaderFieldList != null)
            {
                foreach (CPLField header in block.CPLHeaderFieldList)
                {
                    FieldLayout fieldLayout = CreateFieldLayout(header) as FieldLayout;
                    (structureLayout as ListLayout).HeaderDataAreaLayout.FieldLayouts.Add(fieldLayout);
                    atLeastHasOneField = true;
                }
            }
            // Body fields go into the composite data area, or into the list-entry layout for
            // lists. Each field is converted by CreateFieldLayout.
            foreach (CPLField field in block.CPLFieldList)
            {
                FieldLayout fieldLayout = CreateFieldLayout(field) as FieldLayout;
                if (isComposite)
                {
                    (structureLayout as CompositeLayout).DataAreaLayout.FieldLayouts.Add(fieldLayout);
                }
                else
                {
                    (structureLayout as ListLayout).ListEntryLayout.FieldLayouts.Add(fieldLayout);
                }
                atLeastHasOneField = true;
            }

            // A block counts as usable when it has a header field or a body field. Field-less
            // blocks get no layout and no copied content in CreatePartitionLayout.
            if (atLeastHasOneField)
            {
                return structureLayout;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Converts a layout-table field definition into the engine's field layout through the
        /// field's own Convert method.
        /// </summary>
        private ILayout CreateFieldLayout(CPLField field)
        {
            ILayout c_fieldLayout = field.Convert();
            return c_fieldLayout;
        }

        /// <summary>
        /// Scans the whole source stream item by item and appends every item of the given type,
        /// header included, to toStream. Each item starts with a 6-byte header: a 16-bit type, a
        /// 16-bit word that is skipped, and a 16-bit data size. The position is reset to 0 first,
        /// so each call rescans from the start. For example, a matching item with size 10 is copied
        /// as 16 bytes, while a non-matching one is skipped by advancing 10 bytes past its header.
        /// </summary>
        private void CopyBlockContentFromStream(ByteBufferStream stream, int ishType, ByteBufferStream toStream)
        {
            stream.Position = 0;
            while (stream.Position < stream.Length)
            {
                ushort type = stream.ReadUInt16FromStream();
                stream.ReadUInt16FromStream(); //cut off
                ushort size = stream.ReadUInt16FromStream();
                if (type == ishType)
                {
                    // Steps back over the header just read, so the copied bytes include it.
                    stream.Position = stream.Position - 6;
                    byte[] buffer = new byte[size + 6];
                    stream.Read(buffer, 0, buffer.Length);
                    toStream.Write(buffer, 0, buffer.Length);
                }
                else
                {
                    stream.Position = stream.Position + size;
                }
            }
        }

        /// <summary>
        /// Registers one block type per structure layout in the CP document, keyed by layout name.
        /// A later layout with the same name replaces an earlier one. Default records come from the
        /// composite data area, or from a list's header data area, with separate default list
        /// entries. ISH types named by synchronization references are collected while walking the
        /// fields, then a visitor marks them across the document. The returned map is newly created
        /// in this method.
        /// </summary>
        private Dictionary<string, FieldHostParam> CreateCPDocument(Codeplug codeplug, ICPDocument cpDoc)
        //do not move to unpacker, performance issue.
        {
            Dictionary<string, FieldHostParam> _fieldBlockMap = new Dictionary<string, FieldHostParam>();

            #region synedIshType
            List<int> DestIshTypes = new List<int>();
            foreach (Partition part in codeplug.Partitions)
            {
                foreach (StructureLayout structure in part.Layouts)
                {
                    // The block type is identified by the structure's first ISH type, which for a
                    // list layout is the header type.
                    CPBlockType blockType = new CPBlockType(structure, structure.IshTypes[0].Value);
                    blockType.FullName = structure.Name;
                    blockType.Name = structure.Name;
                    ICPBlockType cpBlockType = blockType;
                    cpDoc[structure.Name] = cpBlockType;

                    FieldLayoutCollection layouts = null;
                    if (structure is ListLayout)
                    {
                        cpBlockType.IsListBlk = true;
                        ListLayout _l = structure as ListLayout;
                        if (_l.HeaderDataAreaLayout != null)
                        {
                            layouts = _l.HeaderDataAreaLayout.FieldLayouts;
                        }
                    }
                    else
                    {
                        cpBlockType.IsListBlk = false;
                        layouts = (structure as CompositeLayout).DataAreaLayout.FieldLayouts;
                    }

                    if (layouts != null)
                    {
                        foreach (FieldLayout fieldLayout in layouts)
                        {
                            cpBlockType.DefaultRecord[fieldLayout.Name] = fieldLayout.CreateCPField();
                            if (fieldLayout is ItemReferenceFieldLayout)
                            {

                                ItemReferenceFieldLayout item_reference = fieldLayout as ItemReferenceFieldLayout;
                                // Only synchronization references are collected, and only from
                                // composite data areas and list headers. List-entry reference
                                // fields are not examined. The list may hold the same type more
                                // than once.
                                if (item_reference.Relationship == ReferenceRelationship.Synchronization)
                                {
                                    DestIshTypes.Add(item_reference.ReferencedIshType.Value);
                                }
                            }
                        }
                    }

                    if (structure is ListLayout)
                    {
                        ListLayout sl = structure as ListLayout;
                        foreach (FieldLayout fieldLayout in sl.ListEntryLayout.FieldLayouts)
                        {
                            cpBlockType.DefaultRecord.DefaultListEntry[fieldLayout.Name] = fieldLayout.CreateCPField();
                        }
                    }
                }
            }
            #endregion
            // Runs after every block type has been registered, so the visitor can see the whole
            // document. The using block disposes it afterwards.
            using (AssignSynedIshTypeVisitor cpSyned = new AssignSynedIshTypeVisitor(codeplug, DestIshTypes))
            {
                cpDoc.Accept(cpSyned, null);
            }

            return _fieldBlockMap;
        }

        /// <summary>
        /// Adds a field-to-block entry and throws when the field name is already present, so each
        /// field name maps to one block.
        /// </summary>
        private void AddFieldBlockMap(string fieldName, FieldHostParam blkParam, Dictionary<string, FieldHostParam> _fieldBlockMap)
        {
            if (_fieldBlockMap.Keys.Contains(fieldName))
                throw new Exception("Duplicated field in CPDOC");
            _fieldBlockMap[fieldName] = blkParam;
        }

        private int GetEnumValueFromString(Type enumType, string value)
        {
            var keys = enumType.GetMembers(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach (var key in keys)
            {
            }
            return 0;
        }

        /// <summary>
        /// Converts business values in the input document into codeplug values before packing.
        /// </summary>
        public void PrePackHandler()
        {

            ConvertBLValue2CPValue(compileContext);

        }
        /// <summary>
        /// Looks up the family's model-number field in the BL document tree. It throws when the
        /// field is absent or is not a string field.
        /// </summary>
        private string GetModelNumberFromDocument(IBLDocument doc)
        {
            using (var modelNumberFieldFinder = new FindFieldVisitor(compileManager.GetModelNumberFieldName((CommonDBConstants.ProductFamily)compileContext.ProductFamily)))
            {
                doc.Root.Accept(modelNumberFieldFinder);
                if (modelNumberFieldFinder.FoundField == null)
                {
                    throw new Exception("cannot find model number in doc???");
                }

                if (modelNumberFieldFinder.FoundField is IStrField)
                {
                    return (modelNumberFieldFinder.FoundField as IStrField).Value;
                }
                else
                    throw new Exception("incorrect type for model number");
            }
        }

        /// <summary>
        /// Reads the family's model-number field from the PBA and returns the first value read as a
        /// string.
        /// </summary>
        internal string GetModelNumberFromPBA(Pba.PbaObject pba)
        {
            var fieldName = compileManager.GetModelNumberFieldName((CommonDBConstants.ProductFamily)compileContext.ProductFamily);

            List<ICPFieldData> modelField = GetFieldValueFromPBA(pba, fieldName);

            return modelField[0].GetFieldValue<string>();
        }

        internal List<ICPFieldData> GetFieldValueFromPBA(Pba.PbaObject pba, string fieldName)
        {
            return GetFieldValueFromPBAEx(pba, fieldName, compileContext.CallbackService);
        }

        /// <summary>
        /// Finds the field and its block by name in the current layout, then the block's partition,
        /// and reads the field's values from the PBA. A missing field or partition is logged and
        /// yields an empty list rather than an exception. The legacy flag depends on the PBA's own
        /// codeplug version, so the same field can be read differently per PBA.
        /// </summary>
        internal List<ICPFieldData> GetFieldValueFromPBAEx(Pba.PbaObject pba, string fieldName, ICallbackService service)
        {
            var blockField = CPLayoutManager.FindFieldLayoutByName(cpLayout, fieldName);

            if (blockField.Key == null)
            {
                Loger.Error("cannot find the field from layout: " + fieldName);
                return new List<ICPFieldData>();
            }

            var partitionTypeName = CPLayoutManager.FindPartitionTypeByBlockName(cpLayout, blockField.Key.Name);
            if (partitionTypeName == null)
            {
                Loger.Error("cannot find the partition type");
                return new List<ICPFieldData>();
            }
            bool containISHIndicator = compileManager.ContainIshIndicatorByPartition(compileContext.ProductFamily, partitionTypeName);
            bool containChksum = compileManager.ChecksumValidation(compileContext.ProductFamily);
            bool isLegacyCodeplug = compileManager.IsSupportedLegacyCPVersionWoLayout(compileContext.ProductFamily, pba.CodeplugData.CPVersion, service);

            var field = blockField.Value;
            var block = blockField.Key;
            return PBAParser.ReadField(pba, new FieldParameters
            {
                ProductFamily = compileContext.ProductFamily,
                cpLayoutStd = _cpLayoutStd,
                IsBigEndian = this.isBigEndian,
                FieldLayout = (field.Convert() as FieldLayout),
                BlkType = block.CPBlkParamList[0].IshType,
                ContainISHIndicator = containISHIndicator,
                ContainChecksum = containChksum,
                IsLegacyCodeplug = isLegacyCodeplug,
                BlkID = -1
            });
        }

        /// <summary>
        /// Builds the bit range to validate, either for one named field or for a whole block, and
        /// reads that range from the PBA. Offsets are counted in bits from the start of the block
        /// data. The block path also changes the caller's ValidationInformation by filling in or
        /// shortening LengthInBits. Lookup failures throw, unlike GetFieldValueFromPBAEx.
        /// </summary>
        internal List<Pba.ValidationField> GetValidateFieldFromPBA(Pba.PbaObject pba, ValidationInformation validationInfo)
        {
            Pba.ValidationField validationField = new Pba.ValidationField();
            CPLField field = null;
            CPLBlock block = null;

            if (validationInfo.isField)
            {
                var blockField = CPLayoutManager.FindFieldLayoutByName(cpLayout, validationInfo.Name);
                if (blockField.Key == null)
                {
                    throw new Exception("cannot find the field from layout: " + validationInfo.Name);

                }
                field = blockField.Value;
                block = blockField.Key;

                int fieldOffsetInBits = 0;
                int bitSize = 0;
                int bitOffset = 0;
                // A bool field must occupy fewer bits than its byte size allows, otherwise it is
                // rejected. BitOffset counts from the least significant bit of the byte, so the
                // offset is flipped to count from the most significant bit. Example: ByteOffset 2,
                // BitOffset 3 gives 16 + 7 - 3 = 20.
                if (field is CPLBoolField)
                {
                    fieldOffsetInBits = ((field as CPLBoolField) as CPLField).ByteOffset * 8;
                    bitSize = (field as CPLBoolField).BitSize;

                    if (bitSize < (((field as CPLBoolField) as CPLField).Size * 8))
                    {
                        bitOffset = (field as CPLBoolField).BitOffset;

                        validationField.LengthInBits = (uint)bitSize;
                        validationField.OffsetInBits = (uint)(fieldOffsetInBits + 7 - bitOffset);
                    }
                    else
                    {
                        throw new Exception("Field Overlapping.  Name = " + field.Name);
                    }
                }
                else if (field is CPLIntField)
                {
                    fieldOffsetInBits = ((field as CPLIntField) as CPLField).ByteOffset * 8;
                    bitSize = (field as CPLIntField).BitSize;

                    if (bitSize < (((field as CPLIntField) as CPLField).Size * 8))
                    {
                        bitOffset = (field as CPLIntField).BitOffset;

                        // fieldSize holds the highest bit index of the integer width, so the
                        // sub-field's bit position is mirrored within the whole value. Example: a
                        // UInt16 at ByteOffset 4 with BitOffset 5 gives 32 + 15 - 5 = 42. Other
                        // type codes leave it at 0.
                        int fieldSize = 0;
                        if (field.Type == TypeCode.Byte)
                        {
                            fieldSize = 7;
                        }
                        else if (field.Type == TypeCode.UInt16 || field.Type == TypeCode.Int16)
                        {
                            fieldSize = 15;
                        }
                        else if (field.Type == TypeCode.UInt32 || field.Type == TypeCode.Int32)
                        {
                            fieldSize = 31;
                        }
                        else if (field.Type == TypeCode.UInt64 || field.Type == TypeCode.Int64)
                        {
                            fieldSize = 63;
                        }

                        validationField.LengthInBits = (uint)bitSize;
                        validationField.OffsetInBits = (uint)(fieldOffsetInBits + fieldSize - bitOffset);
                    }
                    else
                    {
                        // An integer field filling its whole size is validated from its first
                        // byte.
                        validationField.LengthInBits = (uint)bitSize;
                        validationField.OffsetInBits = (uint)fieldOffsetInBits;
                    }
                }
                else if ((field is CPLStringField) ||
                    (field is CPLByteArrayField) ||
                    (field is CPLItemReferenceField) ||
                    (field is CPLIndexReferenceField) ||
                    (field is CPLIPAddressField) ||
                    (field is CPLDynamicItemReferenceField) ||
                    (field is CPLReferenceField))
                {
                    // Byte-aligned field kinds cover their full declared size. Any other field
                    // kind leaves the range at its default values.
                    validationField.LengthInBits = (uint)(field.Size * 8);
                    validationField.OffsetInBits = (uint)(field.ByteOffset * 8);
                }
            }
            else
            {
                CPLayout cplayout = this.cpLayout;
                string partitionTypeName = null;
                if (!string.IsNullOrEmpty(validationInfo.Name))
                {
                    partitionTypeName = CPLayoutManager.FindPartitionTypeByBlockName(this.cpLayout, validationInfo.Name);
                    if (partitionTypeName == null)
                    {
                        throw new Exception("cannot find the block from layout: " + validationInfo.Name);
                    }
                }
                else
                {
                    partitionTypeName = CPLayoutManager.FindPartitionTypeByBlockType(this.cpLayout, validationInfo.BlockType);
                    if (partitionTypeName == null)
                    {
                        throw new Exception("cannot find the block from layout: " + validationInfo.BlockType);
                    }
                }

                // For the Secure partition with no requested length on an ASTRO MVO entry, the
                // block size may come from a different layout version. That layout is selected by
                // the entry's security partition version when it differs from the entry version.
                if (partitionTypeName == PartitionType.Secure.ToString() && validationInfo.LengthInBits == 0)
                {
                    if (this.compileContext.MVOEntry is EntityFramework.ASTROMVOEntry)
                    {
                        ASTROMVOEntryExt entryExt = this.compileContext.MVOEntry as ASTROMVOEntryExt;
                        if (GlobalUtility.CompareVersion(entryExt.SecuirtyPartitionVersion, entryExt.Version.ToString()) != 0)
                        {
                            cplayout = CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(this.compileContext.ProductFamily,
                                entryExt.SecuirtyPartitionVersion, compileContext.MVOEntry.IDString);
                        }
                    }
                }

                CPLBlock block2 = null;
                // The block is found by name when one is given, and otherwise by numeric block
                // type. This mirrors the partition lookup above, but uses the possibly switched
                // layout.
                if (!string.IsNullOrEmpty(validationInfo.Name))
                {
                    block2 = CPLayoutManager.FindBlockLayoutByName(cplayout, validationInfo.Name);
                    if (block2 == null)
                    {
                        throw new Exception("cannot find the block from layout: " + validationInfo.Name);
                    }
                }
                else
                {
                    block2 = CPLayoutManager.FindBlockLayoutByType(cplayout, validationInfo.BlockType);
                    if (block2 == null)
                    {
                        throw new Exception("cannot find the block from layout: " + validationInfo.BlockType);
                    }
                }
                block = block2;

                // A zero length means the whole block. Example: BlockSize 10 gives 80 bits.
                if (validationInfo.LengthInBits == 0)
                {
                    validationInfo.LengthInBits = (uint)block2.CPBlkParamList[0].BlockSize * 8;
                }

                // LastOffsetInBits trims bits from the end of the range. Example: 80 bits with
                // LastOffsetInBits 16 leaves 64.
                if (validationInfo.LastOffsetInBits != 0)
                {
                    validationInfo.LengthInBits = validationInfo.LengthInBits - validationInfo.LastOffsetInBits;
                }
                

                validationField.LengthInBits = validationInfo.LengthInBits;
                validationField.OffsetInBits = validationInfo.OffsetInBits;
            }

            // The partition, and so the ISH indicator flag, is always resolved against the
            // context's own layout, even when the block came from the security-version layout.
            var partitionTypeName2 = CPLayoutManager.FindPartitionTypeByBlockName(cpLayout, block.Name);
            if (partitionTypeName2 == null)
            {
                throw new Exception("cannot find the partition type");
            }
            bool containISHIndicator2 = compileManager.ContainIshIndicatorByPartition((CommonDBConstants.ProductFamily)compileContext.ProductFamily, partitionTypeName2);

            List<Pba.ValidationField> ret;
            // Field validation passes the converted field layout. Block validation passes none, so
            // the reader works from the range in validationField alone.
            if (validationInfo.isField)
            {
                ret = PBAParser.ReadField(pba, validationField, new FieldParameters
                {
                    ProductFamily = compileContext.ProductFamily,
                    cpLayoutStd = _cpLayoutStd,
                    IsBigEndian = this.isBigEndian,
                    FieldLayout = (field.Convert() as FieldLayout),
                    BlkType = block.CPBlkParamList[0].IshType,
                    ContainISHIndicator = containISHIndicator2,
                    BlkID = 0
                });
            }
            else
            {
                ret = PBAParser.ReadField(pba, validationField, new FieldParameters
                {
                    ProductFamily = compileContext.ProductFamily,
                    cpLayoutStd = _cpLayoutStd,
                    IsBigEndian = this.isBigEndian,
                    FieldLayout = null,
                    BlkType = block.CPBlkParamList[0].IshType,
                    ContainISHIndicator = containISHIndicator2,
                    BlkID = 0
                });
            }
            return ret;
        }

        // Method intended for Instance Option Validation
        public ICPFieldData GetFieldValueFromBlock(byte[] block, string fieldName, int Blockoffset, CommonDBConstants.ProductFamily productFamily, string CPLayoutVersion)
        {
            // Reads one field from raw block bytes under a caller-chosen family and layout
            // version, using a temporary context rather than this instance's layout. The current
            // MVO entry is still used for the layout lookup. This local isBigEndian hides the
            // field and follows the requested family.
            CompileContext altContext = new CompileContext(null, null, CompileActivity.Packing, null) { CPLayoutVersion = CPLayoutVersion, ProductFamily = productFamily };
            var rfHandlerManager = compileContext.RFHandlerService.GetCompileManager();
            bool isBigEndian = rfHandlerManager.IsBigEndian(altContext.ProductFamily);
            CPLayout altLayout = CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(altContext.ProductFamily,
                altContext.CPLayoutVersion, compileContext.MVOEntry == null ? string.Empty : compileContext.MVOEntry.IDString);

            var blockField = CPLayoutManager.FindFieldLayoutByName(altLayout, fieldName);
            string partitionTypeName = CPLayoutManager.FindPartitionTypeByBlockName(altLayout, blockField.Key.Name);
            bool containISHIndicator = rfHandlerManager.ContainIshIndicatorByPartition(altContext.ProductFamily, partitionTypeName);

            return PBAParser.ReadField(block, Blockoffset, new FieldParameters
            {
                ProductFamily = altContext.ProductFamily,
                cpLayoutStd = (CPLayout_Standard)rfHandlerManager.GetCPLayoutStdByProductFamilty(altContext.ProductFamily),
                IsBigEndian = isBigEndian,
                FieldLayout = (blockField.Value.Convert() as FieldLayout),
                BlkType = blockField.Key.CPBlkParamList[0].IshType,
                ContainISHIndicator = containISHIndicator,
                BlkID = 0
            });
        }
        // Method intended for Instance Option Validation
        public byte[] GetBlockDataFromFieldList(List<KeyValuePair<string, object>> FieldList, CommonDBConstants.ProductFamily productFamily, string CPLayoutVersion)
        {
            // Builds a zeroed block holding only bool flags. The block is located by the first
            // field's name and sized from its BlockSize, and every listed field must belong to
            // that same block. For a true value, the bit at BitOffset in the field's byte is set.
            // Example: BitOffset 3 ORs in 0x08. False values leave the bit at 0. An empty list
            // returns null.
            byte[] block = null;

            if (FieldList.Count == 0)
            {
                return block;
            }

            CompileContext altContext = new CompileContext(null, null, CompileActivity.Packing, null) { CPLayoutVersion = CPLayoutVersion, ProductFamily = productFamily };
            var rfHandlerManager = compileContext.RFHandlerService.GetCompileManager();
            bool isBigEndian = rfHandlerManager.IsBigEndian(compileContext.ProductFamily);
            CPLayout altLayout = CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(altContext.ProductFamily,
                altContext.CPLayoutVersion, compileContext.MVOEntry == null ? string.Empty : compileContext.MVOEntry.IDString);

            var blockField = CPLayoutManager.FindFieldLayoutByName(altLayout, FieldList[0].Key);
            if (blockField.Key == null)
            {
                throw new Exception(" the field name  can not to be found");
            }

            block = new byte[blockField.Key.CPBlkParamList[0].BlockSize];

            foreach (var record in FieldList)
            {
                bool found = false;
                foreach (var field in blockField.Key.CPLFieldList)
                {
                    if (field.Name == record.Key)
                    {
                        byte data = block[field.ByteOffset];
                        // Values go through Convert.ToBoolean with the invariant culture, so
                        // strings such as "True" and numeric non-zero values count as set.
                        if (Convert.ToBoolean(record.Value, CultureInfo.InvariantCulture))
                        {
                            data = (byte)(data | (1 << ((field as CPLBoolField).BitOffset)));
                        }
                        block[field.ByteOffset] = data;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    throw new Exception("fields are not in the same block");
                }
            }

            return block;
        }

        public object GetFieldCPValueFromBLDocument(IBLDocument Doc, string FieldPath)
        {
            IField theField = Doc.Root.GetField(FieldPath);
            if (theField != null)
            {
                //get cp value of this field using general converter
                ConverterExecutor.Instance.Pack(theField, compileContext);
                // The converter stores the packed value on the field itself. Clearing it after
                // reading leaves the document as it was apart from this lookup.
                object CPValue = theField.CPValue;
                theField.CPValue = null;
                return CPValue;
            }
            else
            {
                throw new Exception("can not find this field. file path :" + FieldPath);
            }
        }

        /// <summary>
        /// Scans partitions and blocks in layout order and returns the name of the first block
        /// whose first parameter has this ISH type. Returns an empty string when there is no match
        /// or no layout.
        /// </summary>
        public string GetBlockNameByType(int BlockType)
        {
            if (cpLayout == null)
            {
                return string.Empty;
            }

            foreach (var partition in cpLayout.PartitionList)
            {
                foreach (var block in partition.CPLBlockList)
                {
                    if (block.CPBlkParamList[0].IshType == BlockType)
                    {
                        return block.Name;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Collects the names of blocks referenced through synchronization relationships by any
        /// block with this name. Both body and header fields are checked. Names are kept in
        /// first-seen order without duplicates.
        /// </summary>
        public List<string> GetSynchronizationBlockList(string blockName)
        {
            List<string> blockList = new List<string>();
            if (cpLayout == null)
            {
                return blockList;
            }
            foreach (var partition in cpLayout.PartitionList)
            {
                foreach (var block in partition.CPLBlockList)
                {
                    if (block.Name == blockName)
                    {
                        foreach (var field in block.CPLFieldList)
                        {
                            if (field is CPLReferenceField)
                            {
                                if (!blockList.Contains((field as CPLReferenceField).ReferencingIshName) &&
                                    (field as CPLReferenceField).Relationship == ReferenceRelationship.Synchronization)
                                {
                                    blockList.Add((field as CPLReferenceField).ReferencingIshName);
                                }
                            }
                        }

                        if (block.CPLHeaderFieldList != null)
                        foreach (var field in block.CPLHeaderFieldList)
                        {
                            if (field is CPLReferenceField)
                            {
                                if (!blockList.Contains((field as CPLReferenceField).ReferencingIshName) &&
                                    (field as CPLReferenceField).Relationship == ReferenceRelationship.Synchronization)
                                {
                                    blockList.Add((field as CPLReferenceField).ReferencingIshName);
                                }
                            }
                        }
                    }
                }
            }

            return blockList;
        }



        public void PreUnpackHandler()
        {
        }

        /// <summary>
        /// Converts unpacked codeplug values into business values in the input document.
        /// </summary>
        public void PostUnpackHandler()
        {
            ConvertCPValue2BLValue(compileContext);

        }

        /// <summary>
        /// Builds a codeplug straight from PBA contents with no block layouts attached. Secure
        /// partitions are read-only and all others read-write. Each partition type is remapped
        /// through the family's value table using the enum's integer value.
        /// </summary>
        internal Codeplug ConvertPBA2Codeplug(Pba.PbaObject pba)
        {
            Codeplug codeplug = CreateCodeplug(null);
            Dictionary<PartitionType, ByteBufferStream> partitions = new CodeplugFormatConverter().Convert(pba.GetCodeplugInIshItemCollection());
            foreach (var partition in partitions)
            {
                var accessRight = AccessRights.ReadWrite;
                if (partition.Key == PartitionType.Secure)
                {
                    accessRight = AccessRights.ReadOnly;
                }

                var containISHIndicator = compileManager.ContainIshIndicatorByPartition(compileContext.ProductFamily, partition.Key.ToString());
                codeplug.Partitions.Add(new Partition((PartitionType)compileManager.GetPartitionNameByValue(compileContext.ProductFamily, (int)partition.Key), accessRight, partition.Value, containISHIndicator));
            }

            return codeplug;
        }


        /// <summary>
        /// Builds the field status map for this family, layout version and MVO entry, then walks
        /// the document with the CP-to-BL visitor. An MVO entry is required for the IDString
        /// lookup.
        /// </summary>
        private void ConvertCPValue2BLValue(CompileContext cpContext)
        {
            IBLDocument bldoc = cpContext.InputBLDOC;
            try
            {
                cpContext.DictFieldStatus = CompileMetadataServiceSingleton.Instance.CPLayout.GenFieldStatusMap(
                                                    (CommonDBConstants.ProductFamily)cpContext.ProductFamily, cpContext.CPLayoutVersion, cpContext.MVOEntry.IDString);
                using (var cp2blVisitor = new BL.Compile.Service.Visitors.ConvertCP2BLVisitor(cpContext))
                {
                    bldoc.Root.Accept(cp2blVisitor);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets IsPacking for the whole BL-to-CP visitor pass. The finally block clears it again
        /// even when conversion throws, so the document never stays in packing mode.
        /// </summary>
        private void ConvertBLValue2CPValue(CompileContext cpContext)
        {
            IBLDocument bldoc = cpContext.InputBLDOC;
            try
            {
                bldoc.IsPacking = true;
                cpContext.DictFieldStatus = CompileMetadataServiceSingleton.Instance.CPLayout.GenFieldStatusMap(
                                                    (CommonDBConstants.ProductFamily)cpContext.ProductFamily, cpContext.CPLayoutVersion, cpContext.MVOEntry.IDString);
                using (var bl2cpVisitor = new BL.Compile.Service.Visitors.ConvertBL2CPVisitor(cpContext))
                {
                    bldoc.Root.Accept(bl2cpVisitor);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                bldoc.IsPacking = false;
            }
        }



        /// <summary>
        /// Unknown is what the family table yields for a partition value it does not know, which
        /// usually means the PBA belongs to another product family.
        /// </summary>
        private void ValiadtePartitionType(PartitionType pt)
        {
            if (pt == PartitionType.Unknown)
            {
                throw new Exception("Invalid partition type!! Check PBA's product family!!!");
            }
        }



        /// <summary>
        /// Compiled only into DEBUG builds, where calls are kept. It writes every partition's image
        /// byte by byte to a text file in the working directory, with separators and block names at
        /// item boundaries.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void PrintByteStreamData(Codeplug codeplug)
        {
            string ByteStreamFile = @"ByteStream.txt";
            FileStream fs = null;
            try
            {
                // Delete the file if it exists.
                if (File.Exists(ByteStreamFile))
                {
                    File.Delete(ByteStreamFile);
                }

                // Create the file.
                fs = File.Create(ByteStreamFile);
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    // The StreamWriter now owns the file stream and closes it. Nulling fs keeps
                    // the finally block from disposing it a second time.
                    fs = null;
                    foreach (var partition in codeplug.Partitions)
                    {
                        if (partition.Image.Length == 0)
                        {
                            continue;
                        }

                        byte[] data = new byte[partition.Image.Length];
                        data = partition.Image.GetBuffer();
                        // Items use the same 6-byte header as CopyBlockContentFromStream, with the
                        // big-endian data size at header bytes 4 and 5. Both markers start at
                        // index 4, the first size field.
                        int itemHeadLen = 6;
                        int nextHeadStart = itemHeadLen - 2;
                        int nextBlockStart = itemHeadLen - 2;
                        sw.WriteLine("//////////////////////////////////////////////////");

                        int blockSize = 0;
                        int block_type = (data[0] << 8 | data[1]);
                        var structLayout = partition.Layouts.Find(block_type);
                        if (structLayout == null)
                        {
                            continue;
                        }
                        sw.WriteLine("Block Name: {0}, Ish Type {1}", structLayout.Name, block_type);
                        for (int i = 0; i < partition.Image.Length; i++)
                        {
                            sw.WriteLine("0x{0:X}", data[i]);

                            // On reaching a size field, the next item's type is predicted from the
                            // end of this item's data, and the next size field is placed 6 bytes
                            // beyond. Example: for an item starting at 0 with size 10, the data
                            // ends at 15 and the next size field is at 20.
                            if (i == nextHeadStart)
                            {
                                blockSize = data[i] << 8 | data[i + 1];
                                nextBlockStart += blockSize + 1;
                                nextHeadStart += blockSize + itemHeadLen;
                            }
                            // At the last data byte, the following two bytes are the next item's
                            // type. The marker moves ahead 5 so it does not fire again before the
                            // next size field resets it.
                            if (i == nextBlockStart)
                            {
                                nextBlockStart += itemHeadLen - 1;
                                sw.WriteLine("///////////////////////////////////////////////");
                                sw.WriteLine("");

                                block_type = (data[i + 1] << 8 | data[i + 2]);
                                structLayout = partition.Layouts.Find(block_type);
                                if (structLayout == null)
                                {
                                    sw.WriteLine("Block Name: Ish Type {0}", block_type);
                                    continue;
                                }
                                sw.WriteLine("Block Name: {0}, Ish Type {1}", structLayout.Name, block_type);
                            }
                        }

                        sw.WriteLine("");
                    }
                }
            }

            catch (Exception e)
            {
                // Write failures are only echoed to the console, so a debug dump never stops
                // compilation.
                Console.WriteLine(e.Message);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }

        #endregion

    }
}
