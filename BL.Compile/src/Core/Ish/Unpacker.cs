/*
 * Turns the packed partition images of a codeplug back into structured data. Unpack and
 * ExportCPDocument both run each partition through the same three stages: parse the image into ISH
 * items, group list headers with their listlets, then decode each item's data area field by field
 * through its layout. Both always clear the partition items afterwards. Unpack then feeds the
 * decoded partitions through a chain of visitors that build a CP document and fill records of the
 * supplied BL document, while ExportCPDocument stops after building the CP document and returns
 * it. The UnpackDataArea overloads form the shared core, walking fixed-size passes of a data area
 * with a bounds check chosen per area type, and UnpackFieldsFromCompositeBlock reuses that core
 * for one layout over a raw block of bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Pritatro.Common.Communication.CommonUtil;
using BL.Compile.Core.ISHBasic;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Exceptions;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.CPVisitor;
using BL.Compile.Core.Interface;
using BL.Compile.Interface;
using BL.Compile;
using BL.Compile.Definitions;
using BL.Core.Interface;
using CPVisitor = BL.Compile.Core.CPVisitor;
using BL.Compile.Interface.CPVisitor;
using BL.Compile.Engine.BLVisitor;
using BL.Core.Definition.EnumDataType;
using BL.Compile.Definitions.CompileEnumDataType;

namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Byte order, checksum validation and the context helper are stored by the constructors and
    /// read by later stages. The CRC generator and item factory are used only when parsing
    /// partition images.
    /// </summary>
    public class Unpacker : Transformer
    {
        private Crc16Generator crcGenerator;
        private IshItemFactory itemFactory;

        /// <summary>
        /// Signature of the bounds checks used by UnpackDataArea: count is the 1-based pass number
        /// and dataAreaSize the size of one pass. Returning false skips the remaining fields of
        /// that pass.
        /// </summary>
        private delegate bool CanReadFieldDelegate(ByteBufferStreamReader reader, FieldLayout layout, int count,
                                                   int dataAreaSize);

        /// <summary>
        /// CP document that the unpack visitors populate and that ExportCPDocument returns; only
        /// the first public constructor sets it.
        /// </summary>
        private ICPDocument cpDocument;

        /// <exception cref="BL.Compile.Core.Ish.Exceptions.ArgumentNullException">itemFactory is a null reference</exception>
        public Unpacker(ICPDocument cpD, IContextHelper finder, CPLayout_Standard cpLayoutStd, bool isBigEndian, bool validateChecksum)
        {
            // A NONE layout standard is rejected before any factory is created; the exception
            // names itemFactory because the standard is what selects the factory.
            if (cpLayoutStd == CPLayout_Standard.NONE)
            {
                throw new ArgumentNullException("itemFactory");
            }
            this.crcGenerator = new Crc16Generator();
            // The factory is chosen by the layout standard and is later handed to
            // PartitionImageReader, which turns the raw image into items.
            itemFactory = IshItemFactoryCreator.Instance().CreateIshItemFactory(cpLayoutStd);

            this.cpDocument = cpD;
            this.contextHelper = finder;
            this.isBigEndian = isBigEndian;
            this.validateChecksum = validateChecksum;
        }

        /// <summary>
        /// Sets only byte order and the item factory, leaving the CRC generator, CP document and
        /// context helper unset. That is enough for UnpackFieldsFromCompositeBlock, whose path
        /// reads nothing but byte order.
        /// </summary>
        public Unpacker(bool isBigEndian, CPLayout_Standard cpLayoutStd)
        {
            this.isBigEndian = isBigEndian;
            itemFactory = IshItemFactoryCreator.Instance().CreateIshItemFactory(cpLayoutStd);
        }

        /// <exception cref="BL.Compile.Core.Ish.Exceptions.ArgumentNullException">itemFactory is a null reference</exception>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.ArgumentNullException">crcGenerator is a null reference</exception>
        private Unpacker(Crc16Generator crcGenerator, CPLayout_Standard cpLayoutStd)
        {
            // Unlike the public constructors, this one takes a CRC generator from the caller and
            // checks it for null.
            if (crcGenerator == null)
            {
                throw new ArgumentNullException("crcGenerator");
            }
            if (cpLayoutStd == CPLayout_Standard.NONE)
            {
                throw new ArgumentNullException("itemFactory");
            }
            this.crcGenerator = crcGenerator;
            itemFactory = IshItemFactoryCreator.Instance().CreateIshItemFactory(cpLayoutStd);
        }

        public Crc16Generator CrcGenerator
        {
            get { return crcGenerator; }
        }

        internal IshItemFactory ItemFactory
        {
            get { return itemFactory; }
        }

        /// <exception cref="BL.Compile.Core.Ish.Exceptions.ArgumentNullException">codeplug is a null reference</exception>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.ArgumentException">codeplug does not contain any partition</exception>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "double",
            Justification = "Reviewed. Suppression is OK here - Sequence Exception.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        public virtual void Unpack(Codeplug codeplug, IBLDocument doc)
        {
            if (codeplug == null)
            {
                // Validation failures are reported as PackUnpackException with the argument
                // exception inside, the same type the catch block below produces.
                throw new PackUnpackException("Pack process aborted", new ArgumentNullException("codeplug"));
            }
            if (codeplug.Partitions.Count == 0)
            {
                throw new PackUnpackException("Pack process aborted", new ArgumentException("Codeplug must contain at least 1 partition"));
            }
            #region Handling Checksum exception
            try
            {
                // Every partition is fully decoded before the data exchange starts, because
                // DoDataExchange hands the whole partition collection to its visitors.
                UnpackPartitions(codeplug.Partitions);
                DoDataExchange(codeplug.Partitions, doc);
            }
            catch (Exception e)
            {
                // Rethrow original PackUnpackException
                if (e is PackUnpackException)
                {
                    throw;
                }
                // Other exceptions are wrapped, and their message is appended directly after the
                // fixed text with no separator.
                throw new PackUnpackException("Compile process aborted" + e.Message, e);
            }
            finally
            {
                // Runs on success and on failure, so decoded items are not left on the codeplug;
                // whatever the visitors built in the documents is kept.
                ClearAllPartitionItems(codeplug);
            }
            #endregion Handling Checksum exception

        }

        /// <exception cref="BL.Compile.Core.Ish.Exceptions.ArgumentNullException">codeplug is a null reference</exception>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.ArgumentException">codeplug does not contain any partition</exception>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "double",
            Justification = "Reviewed. Suppression is OK here - Sequence Exception.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        public ICPDocument ExportCPDocument(Codeplug codeplug)
        {
            if (codeplug == null)
            {
                throw new PackUnpackException("Compile process aborted", new ArgumentNullException("codeplug"));
            }
            if (codeplug.Partitions.Count == 0)
            {
                throw new PackUnpackException("Compile process aborted", new ArgumentException("Codeplug must contain at least 1 partition"));
            }
            try
            {
                foreach (Partition partition in codeplug.Partitions)
                {
                    // Runs the same per-partition stages as Unpack, but only the CP document is
                    // built and no BL document is involved.
                    UnpackPartition(partition);
                }
                UnpackCPDocument(codeplug.Partitions);
            }
            catch (Exception e)
            {
                // Rethrow original PackUnpackException
                if (e is PackUnpackException)
                {
                    throw;
                }
                throw new PackUnpackException("Compile process aborted" + e.Message, e);
            }
            finally
            {
                ClearAllPartitionItems(codeplug);
            }

            // Returns the field the visitors filled, so this call relies on the constructor that
            // set a CP document.
            return cpDocument;
        }

        /// <summary>
        /// unpack the fields stored in the specified Ish's data-area directly.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fieldLayout"></param>
        /// <param name="containIshIndicator">Does the ISH has a $AA in the front of Data</param>
        /// <returns></returns>
        public FieldCollection UnpackFieldsFromCompositeBlock(Pritatro.Common.Communication.CommonUtil.IshItem data, FieldLayout fieldLayout,
                                                              bool containIshIndicator)
        {
            // Wraps the single layout in a collection so the shared UnpackDataArea loop can be
            // reused with a null item, which selects the CanReadPartialFields check.
            FieldCollection fieldCollection = new FieldCollection();
            FieldLayoutCollection fieldLayoutCollection = new FieldLayoutCollection();
            fieldLayoutCollection.Add_Internal(fieldLayout);

            int byteskip = 0;
            if (containIshIndicator)
            {
                byteskip++; //skip the first 00
            }

            // The copy starts after any skipped indicator byte, so field offsets count from the
            // first data byte; with the indicator, a 5-byte block gives a 4-byte buffer.
            byte[] byteBuffer = new byte[data.Data.Length - byteskip];
            Array.Copy(data.Data, byteskip, byteBuffer, 0, byteBuffer.Length);
            using (ByteBufferStream stream = new ByteBufferStream(byteBuffer, false))
            {
                ByteBufferStreamReader reader = new ByteBufferStreamReader(stream, isBigEndian);
                int dataAreaSize = byteBuffer.Length;
                // One pass whose size is the whole buffer, so a field is read only if it ends
                // within the copied bytes.
                UnpackDataArea(null, stream, fieldLayoutCollection, fieldCollection, dataAreaSize, this.isBigEndian);
            }
            return fieldCollection;
        }

        public FieldCollection UnpackFieldsFromCompositeBlock(Pritatro.Common.Communication.CommonUtil.IshItem data, FieldLayout fieldLayout,
                                                      bool containIshIndicator, int Blockoffset)
        {
            FieldCollection fieldCollection = new FieldCollection();
            FieldLayoutCollection fieldLayoutCollection = new FieldLayoutCollection();
            fieldLayoutCollection.Add_Internal(fieldLayout);

            int byteskip = 0;
            if (containIshIndicator)
            {
                byteskip++; //skip the first 00
            }
            // A positive block offset shifts the data the other way. With the indicator and a
            // block offset of 3, byteskip becomes 1 - 3 = -2, so the buffer is two bytes longer
            // than the block. The block is copied to the buffer's end, leaving two zero bytes in
            // front so the layout's offsets line up with the block's position.
            byteskip = byteskip - Blockoffset;
            byte[] byteBuffer = new byte[data.Data.Length - byteskip];

            // A non-negative skip behaves like the three-argument overload; for example, the
            // indicator with offset 0 drops only the first byte.
            if (byteskip >= 0)

                Array.Copy(data.Data, byteskip, byteBuffer, 0, byteBuffer.Length);
            else
                Array.Copy(data.Data, 0, byteBuffer, byteBuffer.Length - data.Data.Length, data.Data.Length);
            using (ByteBufferStream stream = new ByteBufferStream(byteBuffer, false))
            {
                ByteBufferStreamReader reader = new ByteBufferStreamReader(stream, isBigEndian);
                int dataAreaSize = byteBuffer.Length;
                // The pass size is the padded or trimmed buffer length, so fields are checked
                // against that length.
                UnpackDataArea(null, stream, fieldLayoutCollection, fieldCollection, dataAreaSize, this.isBigEndian);
            }
            return fieldCollection;
        }

        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        private void UnpackPartitions(PartitionCollection partitionCollection)
        {
            foreach (Partition partition in partitionCollection)
            {
                // Partitions are decoded in collection order, and an exception in one stops the
                // later ones until the caller's cleanup runs.
                UnpackPartition(partition);
            }
        }

        #region Handling Checksum exception
        protected virtual void UnpackPartition(Partition partition)
        {
            // The three stages must run in this order: list fragments can only be grouped once the
            // image has been parsed into items, and list unpacking reads the groups that
            // AssembleListFragments stores.
            ParsePartitionImage(partition);
            AssembleListFragments(partition);
            UnpackPartitionItems(partition);
        }
        #endregion Handling Checksum exception


        /// <summary>
        /// Runs the construction visitor over the partitions, then upgrades the document's layout
        /// and calls Output(false). It returns the construction visitor's listlet item map, keyed
        /// by a string and then by ISH item name, which DoDataExchange passes to record creation.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        private Dictionary<string, Dictionary<IshItemName, List<int>>> UnpackCPDocument(PartitionCollection partitions)
        {
            #region Code Changes For Generic Unpack Fix
            using (ConstructCPDocumentVisitor constructCPDocumentVisitor = new ConstructCPDocumentVisitor())
            {
                cpDocument.Accept(constructCPDocumentVisitor, partitions);
                using (UpgradeCPLayoutVisitor upgradeCPLayoutVisitor = new UpgradeCPLayoutVisitor())
                {
                    cpDocument.Accept(upgradeCPLayoutVisitor, null);
                    cpDocument.Output(false);//#386260
                }
                return constructCPDocumentVisitor.ListletItemMap;
            }
            #endregion Code Changes For Generic Unpack Fix
        }

        #region CPS Integration
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        protected virtual void DoDataExchange(PartitionCollection partitions, IBLDocument doc)
        {
            #region Code Changes For Generic Unpack Fix
            // The listlet map produced while building the CP document is kept for
            // CreateBLRecordVisitor later in this method.
            Dictionary<string, Dictionary<IshItemName, List<int>>> listletItemMap =
                    UnpackCPDocument(partitions);

            // The context helper adjusts the freshly built CP document before references are
            // resolved against it.
            contextHelper.FixCPDocumentOnUnpacking(cpDocument);

            //Visitor has been created to resolve reference id
            using (ResolveCPReferenceVisitor resolveCPReferenceVisitor = new ResolveCPReferenceVisitor(cpDocument))
            #endregion Code Changes For Generic Unpack Fix
            {
                cpDocument.Accept(resolveCPReferenceVisitor, partitions);
            }
            #region Added for CPS Generic Unpacking
            using (BuildField2RecSetMapVisitor buildField2RecSetMapVisitor = new BuildField2RecSetMapVisitor())
            {
                // Only the structure of the BL document is visited here, to build the
                // field-to-recordset map that record creation needs.
                doc.Root.AcceptStructureOnly(buildField2RecSetMapVisitor);
                #region Added two parameters in constructor
                #region Code Changes For Generic Unpack Fix
                // Record creation depends on the listlet map and the field map built above, and it
                // collects references that the next visitor resolves.
                using (CreateBLRecordVisitor createBLRecordVisitor = new CreateBLRecordVisitor(doc, contextHelper, listletItemMap, buildField2RecSetMapVisitor.Field2RecsetMap))
                #endregion Code Changes For Generic Unpack Fix
                {
                    cpDocument.Accept(createBLRecordVisitor, partitions);
                    // BL references can only be resolved once the records exist, which is why this
                    // visitor runs inside the record creation scope and uses its reference
                    // tracker.
                    using (ResolveBLReferenceVisitor resolveBLReferenceVisitor = new ResolveBLReferenceVisitor(createBLRecordVisitor.ReferenceTracker))
                    {
                        doc.Root.Accept(resolveBLReferenceVisitor);

                        #region SKS26236B CPS Wrong Attribute Specify in XML
                        using (UnpackCPValueVisitor unpackCPValueVisitor = new UnpackCPValueVisitor(doc))
                        {
                            // Values are copied last, after the records and their references are
                            // in place.
                            cpDocument.Accept(unpackCPValueVisitor, doc);
                        }
                        #endregion SKS26236B CPS Wrong Attribute Specify in XML
                    }
                }
            }
            #endregion Added two parameters in constructor
            #endregion Added for CPS Generic Unpacking
        }
        #endregion CPS Integration
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        protected virtual void AssembleListFragments(Partition partition)
        {
            // Without list headers no list groups are built and ListItems is not assigned here.
            if (partition.Items.ListHeaders.Count > 0)
            {
                // The reader groups the partition's items into one collection per list;
                // UnpackLists expects each group to start with the header, followed by its
                // listlets.
                using (ListItemReader reader = new ListItemReader(partition.Items))
                {
                    ListItemCollectionCollection listCollections = new ListItemCollectionCollection();
                    while (reader.Read())
                    {
                        listCollections.Add(reader.List);
                    }
                    partition.Items.ListItems = listCollections;
                }
            }
        }

        /// <summary>
        /// Parse the partition with the additional flag containishIndicator
        /// </summary>
        /// <param name="partition">Partition</param>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        protected virtual void ParsePartitionImage(Partition partition)
        {
            // An empty image returns before the clear below, so the partition keeps whatever items
            // it already holds.
            if (partition.Image.Length == 0)
            {
                return;
            }
            partition.Items.Clear();
            // The reader gets the partition's layout standard, byte order, checksum setting and
            // indicator flag, and yields one item per Read call until it returns false.
            using (PartitionImageReader reader = new PartitionImageReader(partition, crcGenerator, itemFactory, partition.Parent.CPLStd,
                                             isBigEndian, this.validateChecksum, partition.ContainIshIndicator))
            {
                while (reader.Read())
                {
                    if (reader.Item.Layout != null)
                    {
                        Loger.Debug("Add ish item: " + reader.Item.Layout.Name + "[" + reader.Item.IshType.Value + ":" + reader.Item.Id + "]");
                    }
                    else
                    {
                        Loger.Debug("Add ish item: No Layout[" + reader.Item.IshType.Value + ":" + reader.Item.Id + "]");
                    }
                    // Dummy items are logged but not added, so later stages never see them.
                    if (!(reader.Item is DummyItem))
                    {
                        partition.Items.Add(reader.Item);
                    }
                }
            }
        }

        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        protected virtual void ClearAllPartitionItems(Codeplug codeplug)
        {
            // Clears items on every partition, including those whose image was empty.
            foreach (Partition partition in codeplug.Partitions)
            {
                partition.Items.Clear();
            }
        }

        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        protected virtual void UnpackPartitionItems(Partition partition)
        {
            // Composites are decoded before lists; both read what ParsePartitionImage and
            // AssembleListFragments produced.
            UnpackComposites(partition);
            UnpackLists(partition);
        }

        /// <summary>
        /// Iterate all composites within the partition. Find the corresponding layout for each of them 
        /// and delegate the unpacking operation to method UnpackItem.
        /// </summary>
        /// <param name="partition"></param>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException"> when corresponding
        /// layout is not found.</exception>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        private void UnpackComposites(Partition partition)
        {
            // The partition's item collection is enumerated as composites.
            ICollection<CompositeItem> composites = partition.Items;
            if (composites == null)
            {
                return;
            }
            foreach (CompositeItem composite in composites)
            {
                // Each composite's type selects its layout, and a missing layout stops the whole
                // unpack with a PackUnpackException.
                CompositeLayout layout = partition.Layouts.Find(composite.Type);
                if (layout == null)
                {
                    #region Localizing hard coded string
                    string message = String.Format(CultureInfo.InvariantCulture,
                        "Cannot find layout for ISH type {0} ({1})",
                        composite.Type.Value, composite.Type.Name);
                    throw new PackUnpackException("StructureLayoutNotFoundException - " + message);
                    #endregion Localizing hard coded string
                }
                UnpackItem(composite, layout);
            }
        }

        /// <summary>
        /// Iterate all lists within the partition. Find the corresponding layout for each of them 
        /// and delegate the unpacking to method UnpackItem.
        /// </summary>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException"> when corresponding
        /// layout is not found.</exception>
        /// <exception cref="BL.Compile.Core.Ish.Exceptions.PackUnpackException">PackUnpackException</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        private void UnpackLists(Partition partition)
        {
            ListItemCollectionCollection lists = partition.Items.ListItems;
            if (lists == null)
            {
                return;
            }
            foreach (ListItemCollection list in lists)
            {
                // The first item of each group is taken as the list header, and its type is used
                // to find the layout.
                ListHeaderItem listHeader = list[0] as ListHeaderItem;
                ListLayout layout = partition.Layouts.Find(listHeader.Type);
                if (layout == null)
                {
                    #region Localizing hard coded string
                    string message = String.Format(CultureInfo.InvariantCulture,
                        "Cannot find layout for ISH type {0} ({1})", listHeader.Type.Value, listHeader.Type.Name);
                    throw new PackUnpackException("StructureLayoutNotFoundException - " + message);
                    #endregion Localizing hard coded string
                }
                UnpackItem(listHeader, layout);

                int listletCount = list.Count;
                // A group of one holds only the header; each further item is a listlet, decoded
                // with the same list layout and the header's entry size.
                if (listletCount != 1)
                {
                    for (int iListlet = 1; iListlet < listletCount; iListlet++)
                    {
                        ListListletItem listlet = list[iListlet] as ListListletItem;
                        UnpackItem(listlet, layout, listHeader.ListEntrySize);
                    }
                }
            }
        }

        /// <summary>
        /// Delegate the unpacking of composite to its layout.
        /// </summary>
        protected virtual void UnpackItem(CompositeItem item, CompositeLayout layout)
        {
            // A composite's data area is decoded in one pass whose size is the layout's size, not
            // the packed data's length.
            UnpackDataArea(item, item.DataArea.PackedData, layout.DataAreaLayout.FieldLayouts,
                item.DataArea.UnpackedData, layout.Size, isBigEndian);
        }

        /// <summary>
        /// Delegate the unpacking of list header to its layout.
        /// </summary>
        protected virtual void UnpackItem(ListHeaderItem item, ListLayout layout)
        {
            // The header data area is decoded only when its layout has fields, and it uses the
            // header's own data area size.
            if (layout.HeaderDataAreaLayout != null && layout.HeaderDataAreaLayout.FieldLayouts.Count > 0)
            {
                UnpackDataArea(item, item.HeaderDataArea.PackedData, layout.HeaderDataAreaLayout.FieldLayouts,
                    item.HeaderDataArea.UnpackedData, item.HeaderDataAreaSize, isBigEndian);
            }
            // Entries carried inside the header are decoded as Count passes of ListEntrySize bytes
            // each.
            if (layout.ListEntryLayout != null && item.HeaderListEntries != null)
            {
                UnpackDataArea(item, item.HeaderListEntries.PackedData, layout.ListEntryLayout.FieldLayouts,
                    item.HeaderListEntries.UnpackedData, item.Count, item.ListEntrySize, isBigEndian);
            }
        }

        /// <summary>
        /// Delegate the unpacking of list listlet to its layout.
        /// </summary>
        protected virtual void UnpackItem(ListListletItem item, ListLayout layout, int listEntrySize)
        {
            if (layout.ListEntryLayout == null)
            {
                return;
            }
            // When the first entry field is a byte array, one pass is used, because
            // ByteArrayFieldLayout already sizes that field as entry size times the listlet's
            // count and so covers all entries at once.
            int count = layout.ListEntryLayout.FieldLayouts[0] is ByteArrayFieldLayout ? 1 : item.Count;

            UnpackDataArea(item, item.DataArea.PackedData, layout.ListEntryLayout.FieldLayouts,
                item.DataArea.UnpackedData, count, listEntrySize, isBigEndian);
        }

        /// <summary>
        /// Unpack the one pass of the specified data area with ByteBufferStream.
        /// </summary>
        private void UnpackDataArea(IshItem item, ByteBufferStream packedData, FieldLayoutCollection layouts,
             FieldCollection unpackedFields, int dataAreaSize, bool isBigEndian)
        {
            // Single-pass overload: wraps the stream in a reader with the requested byte order and
            // passes a count of 1.
            UnpackDataArea(item, new ByteBufferStreamReader(packedData, isBigEndian), layouts, unpackedFields, 1, dataAreaSize);
        }

        /// <summary>
        /// Unpack the data area with ByteBufferStream. 
        /// The data area may contain multiple passes, with each pass having same size.
        /// </summary>
        private void UnpackDataArea(IshItem item, ByteBufferStream packedData, FieldLayoutCollection layouts,
             FieldCollection unpackedFields, int count, int dataAreaSize, bool isBigEndian)
        {
            // Multi-pass overload: builds a fresh reader in the requested byte order over the
            // packed stream.
            UnpackDataArea(item, new ByteBufferStreamReader(packedData, isBigEndian), layouts, unpackedFields, count, dataAreaSize);
        }

        /// <summary>
        /// Unpack the data area with ByteBufferStreamReader. 
        /// The data area may contain multiple passes, with each pass having same size.
        /// </summary>
        /// <param name="item">the item to be unpacked</param>
        /// <param name="reader">the ByteBufferStreamReader instance</param>
        /// <param name="layouts">the layouts of the fields stored in the data area</param>
        /// <param name="unpackedFields">the collection receiving the unpacked fields</param>
        /// <param name="count">the number of passes in the data area.</param>
        /// <param name="dataAreaSize">the size of one pass of the data area.</param>
        private void UnpackDataArea(IshItem item, ByteBufferStreamReader reader, FieldLayoutCollection layouts,
             FieldCollection unpackedFields, int count, int dataAreaSize)
        {
            // Offset of the current pass; each field layout adds its own Offset to it.
            int baseOffset = 0;
            // Without an item (the composite block path) the generic partial-field check is used;
            // items get a check chosen by the area type of the layouts' parent.
            CanReadFieldDelegate canReadFieldDelegate = new CanReadFieldDelegate(CanReadPartialFields);
            if (item != null)
            {
                // Items use the check that matches the type of their data area.
                canReadFieldDelegate = GetCanReadFieldDelegate(layouts);
            }

            // Passes are numbered from 1 because the pass-aware checks multiply the pass number by
            // the pass size to find how far the stream must reach.
            for (int index = 1; index <= count; index++)
            {
                foreach (FieldLayout fieldLayout in layouts)
                {
                    // When we reach the first field that cannot be read from the stream, 
                    // we can stop reading the data area.
                    if (!canReadFieldDelegate(reader, fieldLayout, index, dataAreaSize))
                    {
                        // Leaves only this pass, and later passes are still checked. With a
                        // 20-byte stream, 8-byte passes and a count of 3, the list-entry check
                        // accepts passes 1 and 2 but rejects every field of pass 3, which would
                        // need 24 bytes.
                        break;
                    }
                    // Byte array layouts refuse the standard Unpack, so they are given the item to
                    // size themselves.
                    if (fieldLayout is ByteArrayFieldLayout)
                    {
                        (fieldLayout as ByteArrayFieldLayout).Unpack(item, reader, unpackedFields, baseOffset);
                    }
                    else
                    {
                        fieldLayout.Unpack(reader, unpackedFields, baseOffset);
                    }
                }
                // For three passes of 8 bytes the base offsets are 0, 8 and 16.
                baseOffset += dataAreaSize;
            }
        }

        /// <summary>
        /// Tells whether or not the specified layout can be unpacked with the specified reader.
        /// That is, we cannot read past the end of the byte buffer.
        /// </summary>
        private bool CanReadPartialFields(ByteBufferStreamReader reader, FieldLayout layout, int count, int dataAreaSize)
        {
            // The field must end inside one pass, and the stream must hold count full passes; for
            // a field at offset 6 of size 4, a pass size of 8 rejects it because 10 > 8.
            return layout.Offset + layout.Size <= dataAreaSize && !(count * dataAreaSize > reader.BaseStream.Length);
        }

        /// <summary>
        /// Factory method for CanReadFieldDelegate
        /// </summary>
        /// <param name="layouts"></param>
        /// <returns></returns>
        private CanReadFieldDelegate GetCanReadFieldDelegate(FieldLayoutCollection layouts)
        {
            CanReadFieldDelegate canReadFieldDelegate;
            // MASTER and COMPOSITE areas share the fixed-size check, LIST_ENTRY gets the
            // pass-aware check, and any other area type throws NotSupportedException.
            switch (layouts.Parent.AreaType)
            {
                case DataAreaType.MASTER:
                case DataAreaType.COMPOSITE:
                    canReadFieldDelegate = new CanReadFieldDelegate(CanReadCompositeDataAreaField);
                    break;
                case DataAreaType.LIST_ENTRY:
                    canReadFieldDelegate = new CanReadFieldDelegate(CanReadListEntryDataAreaField);
                    break;
                default:
                    throw new NotSupportedException();
            }
            return canReadFieldDelegate;
        }

        /// <summary>
        /// Tells whether the specified layout can be unpacked from the reader 
        /// assuming the fixed size of the data area.
        /// </summary>
        private bool CanReadCompositeDataAreaField(ByteBufferStreamReader reader, FieldLayout layout, int count,
                                                   int dataAreaSize)
        {
            // The pass number is ignored: the field's end must fit both the declared area size and
            // the stream length, so a field at offset 10 of size 4 needs both to be at least 14.
            int dataAreaEndOffset = layout.Offset + layout.Size;

            // For this one field name only the declared area size is checked, not the stream
            // length.
            if (layout.Name == "STRING_ASTRO_SYS_PATH_SOFT_ID_USER_NAME")
            {
                return dataAreaEndOffset <= dataAreaSize;
            }

            else
                return dataAreaEndOffset <= dataAreaSize && !(dataAreaEndOffset > reader.BaseStream.Length);
        }

        /// <summary>
        /// Tells whether the specified layout can be unpacked from the reader for a list entry.
        /// We verify the data area size.
        /// </summary>
        private bool CanReadListEntryDataAreaField(ByteBufferStreamReader reader, FieldLayout layout, int count,
                                                   int dataAreaSize)
        {
            // The field must end within one entry, and the stream must hold every entry up to the
            // current pass.
            return layout.Offset + layout.Size <= dataAreaSize && !(count * dataAreaSize > reader.BaseStream.Length);
        }
    }
}
