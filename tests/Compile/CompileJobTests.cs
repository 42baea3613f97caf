/*
 * Drives the TELTERA compile service end to end, and also tests several lower-level pack, unpack
 * and file helpers on their own. Configuration builds a default document with two networks, and
 * Compile turns it into a PBA. The later tests write that PBA to disk and read it back, rebuild a
 * document or a CP document from it, or render it as XML, then compare values through Values.
 * Internal helper types are reached through reflection, so a renamed type, method or field shows
 * up at run time as a null reference or a TargetInvocationException. Each test disposes all
 * factory documents afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BL.Compile.Data;
using BL.Compile.Interface;
using BL.Compile.Metadata.Service;
using BL.Compile.Service;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Security.Tests.Constructor;
using Xunit;

namespace Security.Tests.Compile
{
    /// <summary>
    /// The TELTERA compile jobs through the compile service, as the program joins it: a configuration from the
    /// constructor compiled into a PBA by the TELTERA compile plug-in and the TELTERA CP layout, the PBA opened back,
    /// exported to XML, the layout loaded and exported, and a value that its layout cannot hold refused.
    /// </summary>
    public class CompileJobTests : IDisposable
    {
        private static readonly ICompileService Compiler = CompileServiceSingleton.Instance;

        /// <summary>
        /// Only the family is set on the device description that the PBA readers receive.
        /// </summary>
        private static readonly DeviceInfo Device = new DeviceInfo { Family = "TELTERA" };

        public void Dispose()
        {
            DocumentFactorySingleTon.Factory.DisposeAllDocument();
        }

        /// <summary>
        /// The MVO a radio reports: model, codeplug version and its (here no) options.
        /// </summary>
        private static MVOEntry Mvo()
        {
            // No options are listed, and the model number and version reappear in the PBA checks
            // below.
            return new MVOEntry { Productfamily = ProductFamily.TELTERA, ModelNumber = "HK2062A", Version = new BLVersion("R02.00.00"), Options = new List<HOption>() };
        }

        /// <summary>
        /// The default configuration of the constructor, with two Wi-Fi networks added by the user.
        /// </summary>
        private static IBLDocument Configuration()
        {
            IBLDocument doc = BLLoaderFactory.Instance(PACType.TELTERA).GenerateDefaultConfiguration(ProductFamily.TELTERA, Mvo(), false);
            IRecSet networks = LoaderTests.Networks(doc);
            // Two records are appended to the network set before the document goes into edit mode,
            // and only after that are their fields set.
            networks.AppendRecordsWiChildSet(2);
            DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
            networks[0].GetField<IStrField>("TELTERAWiFiSSID").Value = "Depot";
            networks[0].GetField<IListField>("TELTERAWiFiEncryption").Value = "ID_TELTERAWifiEncryption_Lov_WEP";
            networks[0].GetField<IStrField>("TELTERAWiFiPassword").Value = "secret";
            // The second network gets only an SSID, so its encryption and password keep whatever
            // values its new record holds.
            networks[1].GetField<IStrField>("TELTERAWiFiSSID").Value = "Field";
            return doc;
        }

        /// <summary>
        /// Calls a static method of the internal CompileServiceHelper, which the save and load of byte array files go through.
        /// </summary>
        private static object CallCompileServiceHelper(string name, params object[] args)
        {
            // Exceptions thrown inside the helper come back wrapped in TargetInvocationException,
            // as with any reflected Invoke.
            return typeof(CompileServiceSingleton).Assembly.GetType("BL.Compile.Service.CompileServiceHelper")
                .GetMethod(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, args);
        }

        /// <summary>
        /// The values a document holds: its model number and each network's SSID, encryption and password.
        /// </summary>
        private static List<string> Values(IBLDocument doc)
        {
            // The list starts with the model number and then adds one SSID|encryption|password
            // string per network, in set order. Comparing two of these lists therefore also
            // compares network order.
            var values = new List<string> { doc.Root.GetRecSetOfTopLevel("VirtualRadioModel")[0].GetField<IStrField>("RadInfoGeneralModelNumber_A8539").Value };
            foreach (IRecord network in LoaderTests.Networks(doc))
            {
                values.Add(network.GetField<IStrField>("TELTERAWiFiSSID").Value + "|" + network.GetField<IListField>("TELTERAWiFiEncryption").Value
                    + "|" + network.GetField<IStrField>("TELTERAWiFiPassword").Value);
            }
            return values;
        }

        [Fact]
        public void DefaultConfigurationCompilesIntoAPbaFile()
        {
            PbaObject pba = Compiler.Compile(Configuration());
            // The PBA is written to the current directory and read back, so the checks cover its
            // stored form.
            pba.Serialize("TELTERA.pba");

            PbaObject file = PbaObject.DeserializeFrom("TELTERA.pba");
            Assert.Equal("R02.00.00", file.CodeplugData.CPVersion);
            DataPartition partition = Assert.Single(file.CodeplugData.DataPartitions);
            // The single partition's number must equal the Normal partition type taken as a byte.
            Assert.Equal((byte)PartitionType.Normal, partition.PartitionNumber);
            // The model number's composite item, the Wi-Fi list's header and its one listlet.
            Assert.Equal(new ushort[] { 0x100, 0x200, 0x201 }, partition.DataBlocks.Select(b => b.BlockType));
            byte[] radioInfo = partition.DataBlocks[0].PacketValue;
            // The radio info packet is 19 bytes (1 + 16 + 2), and the seven ASCII characters of
            // HK2062A start at offset 1.
            Assert.Equal(1 + 16 + 2, radioInfo.Length);
            Assert.Equal("HK2062A", Encoding.ASCII.GetString(radioInfo, 1, 7));
        }

        [Fact]
        public void PbaOpensIntoTheDocumentItWasCompiledFrom()
        {
            IBLDocument doc = Configuration();
            Compiler.Compile(doc).Serialize("TELTERA.pba");
            PbaObject pba = PbaObject.DeserializeFrom("TELTERA.pba");

            // The MVO is read from the PBA first, because the empty document structure is built
            // from it.
            MVOEntry mvo = Compiler.GenerateMVOEntryFromPBA(pba, ProductFamily.TELTERA, Device);
            IBLDocument opened = BLLoaderFactory.Instance(PACType.TELTERA).GenerateDefaultConfigurationStructure(ProductFamily.TELTERA, mvo, true);
            // The structure is put into construct mode before the PBA's values are filled into it,
            // and the document that call returns is the one checked below.
            DocumentFactorySingleTon.Factory.BeginConstructDocument(opened);
            opened = Compiler.Decompile(opened, pba, Device);

            Assert.Equal("HK2062A", mvo.ModelNumber);
            Assert.Equal(doc.CodeplugVersion, opened.CodeplugVersion);
            // The reopened document must have the same codeplug version, and the same model number
            // and network values in the same order, as the source document.
            Assert.Equal(Values(doc), Values(opened));
        }

        [Fact]
        public void CPDocumentAndPbaExportToXml()
        {
            PbaObject pba = Compiler.Compile(Configuration());

            // Reading the PBA as a CP document gives list entries by block name, and the WEP
            // choice comes back as its code, 1.
            ICPDocument cpDoc = Compiler.Decompile(ProductFamily.TELTERA, pba, Device);
            List<ICPListEntry> entries = cpDoc["Wifi"][0].CPListEntries;
            Assert.Equal(new object[] { "Depot", "Field" }, entries.Select(e => e["TELTERAWiFiSSID"].CPValue));
            Assert.Equal(1L, Convert.ToInt64(entries[0]["TELTERAWiFiEncryption"].CPValue));

            XElement xml = XElement.Parse(Compiler.ConvertPBA2XML(pba, ProductFamily.TELTERA, Device));
            // The XML has one BLOCK element per block, named as in the layout, and the encryption
            // is written as the code 1 rather than the choice name.
            Assert.Equal(new[] { "RadioInfo", "Wifi" }, xml.Elements("BLOCK").Select(b => (string)b.Attribute("Name")));
            XElement entry = xml.Elements("BLOCK").Last().Element("BLOCK_RECORD").Elements("LIST_ENTRY").First();
            Assert.Equal(new[] { "Depot", "1", "secret" }, entry.Elements("FIELD").Select(f => (string)f.Attribute("Value")));
        }

        [Fact]
        public void CPLayoutLoadsAndExports()
        {
            // The layout is looked up by family, codeplug version and the MVO's identifier string.
            CPLayout layout = CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(ProductFamily.TELTERA, "R02.00.00", Mvo().IDString);
            CPLPartition partition = Assert.Single(layout.PartitionList);
            // The partition is serialized and read back so that the assertions check the stored
            // layout.
            partition.Serialize("TELTERA.CPLayout.xml");

            CPLPartition exported = CPLPartition.DeserializeFrom("TELTERA.CPLayout.xml");
            Assert.Equal(PartitionType.Normal, exported.Type);
            Assert.Equal(new[] { "RadioInfo", "Wifi" }, exported.CPLBlockList.Select(b => b.Name));
            CPLListBlock wifi = Assert.IsType<CPLListBlock>(Assert.Single(exported.CPLBlockList[1].CPBlkParamList));
            // The Wifi block has a single list parameter that holds up to 16 entries.
            Assert.Equal(16, wifi.ListCapacity);
            // Offsets 0, 32 and 33 leave 32 bytes for the SSID ahead of the one-byte encryption,
            // with the password following it.
            Assert.Equal(new[] { "TELTERAWiFiSSID:0", "TELTERAWiFiEncryption:32", "TELTERAWiFiPassword:33" },
                exported.CPLBlockList[1].CPLFieldList.Select(f => f.Name + ":" + f.ByteOffset));
        }

        [Fact]
        public void FieldValueThatDoesNotFitItsLayoutIsRefused()
        {
            PbaObject pba = Compiler.Compile(Configuration());
            ICPDocument cpDoc = Compiler.Decompile(ProductFamily.TELTERA, pba, Device);
            // The encryption is one byte in the layout.
            cpDoc["Wifi"][0].CPListEntries[0]["TELTERAWiFiEncryption"].CPValue = 256L;

            // The value 256 needs nine bits, so it cannot fit the one-byte field, and the compile
            // fails with CPSFailedToCompile.
            CommonException error = Assert.Throws<CommonException>(() => Compiler.Compile(cpDoc, pba, Device));
            Assert.Equal(CommonErrorCode.CPSFailedToCompile, error.ErrorCode);
            Exception cause = error;
            // Walks the InnerException chain to its end, since the overflow may be wrapped more
            // than once.
            while (cause.InnerException != null)
            {
                cause = cause.InnerException;
            }
            Assert.IsType<OverflowException>(cause);
        }

        [Fact]
        public void FullWidthMaskKeepsTheValue()
        {
            var mask = new BL.Compile.Core.Ish.Layouts.IntMask(31, 32);
            // Packing through a mask that the test name calls full width must return all 32 bits
            // of the value unchanged.
            Assert.Equal(0x12345678, mask.Apply(0x12345678, BL.Compile.Core.Ish.Layouts.MaskApplication.Pack));
        }

        [Fact]
        public void BigEndianNegativeZeroIsWrittenSignFirst()
        {
            var stream = new BL.Compile.Core.Ish.ByteBufferStream();
            new BL.Compile.Core.Ish.ByteBufferStreamWriter(stream, true).Write(-0.0d);
            // An IEEE 754 negative zero has only the sign bit set, so the sign byte 0x80 comes
            // first, followed by seven zero bytes.
            Assert.Equal(new byte[] { 0x80, 0, 0, 0, 0, 0, 0, 0 }, stream.ToArray());
        }

        [Fact]
        public void NullWriterTakesWritesAndDropsThem()
        {
            // The shared Null writer accepts a write and a flush, and the test checks only that
            // neither call throws.
            BL.Compile.Core.Ish.ByteBufferStreamWriter.Null.Write((ushort)7);
            BL.Compile.Core.Ish.ByteBufferStreamWriter.Null.Flush();
        }

        [Fact]
        public void ListEntriesAfterADeletedOneMoveUpInPlace()
        {
            var record = new BL.Compile.Definitions.CPElement.CPRecord(new BL.Compile.Definitions.CPElement.CPBlockType(null, 0));
            record.AppendDefaultListEntries(3);
            // Three default entries are made and the first is deleted. The two that remain are
            // renumbered 0 and 1, and the last has no next entry.
            record.DelListEntry(0);

            Assert.Equal(new[] { 0, 1 }, record.CPListEntries.Select(e => e.Index));
            Assert.Null(record.CPListEntries[1].Next());
        }

        [Fact]
        public void V2ListletWithItsChecksumIsPackedAtItsComputedSize()
        {
            const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var assembly = typeof(BL.Compile.Core.Ish.ByteBufferStream).Assembly;
            // The context is made through its non-public constructor, and checksum validation is
            // switched on before the handler receives it.
            object context = Activator.CreateInstance(assembly.GetType("BL.Compile.Core.PackUnpackContext"), true);
            context.GetType().GetField("validateChecksum", any).SetValue(context, true);
            object handler = Activator.CreateInstance(assembly.GetType("BL.Compile.Core.CPHandler.ISHV2BlockHandler"), any, null, new[] { context }, null);
            // GetUninitializedObject runs no constructor, so the layout's fields keep their
            // defaults except the entry size of 4 set next. The item context below is made the
            // same way and gets only its IO provider.
            var layout = (BL.Compile.Core.Ish.Layouts.ListLayout)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(BL.Compile.Core.Ish.Layouts.ListLayout));
            layout.GetType().GetField("listEntrySize", any).SetValue(layout, 4);
            // The data size for a listlet with one entry is computed first and passed to the begin
            // call, so the packed size depends on this result.
            int size = (int)handler.GetType().GetMethod("CalculateListItemDataSize").Invoke(handler, new object[] { BL.Compile.Core.Ish.ItemStructureType.ListListlet, layout, 1 });

            var stream = new BL.Compile.Core.Ish.ByteBufferStream();
            var provider = new BL.Compile.Core.Ish.PartitionIOProvider(PartitionType.Normal, new BL.Compile.Core.Ish.ByteBufferStreamReader(stream, true),
                new BL.Compile.Core.Ish.ByteBufferStreamWriter(stream, true), null);
            object item = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(assembly.GetType("BL.Compile.Core.IshItemContext"));
            item.GetType().GetField("ioProvider", any).SetValue(item, provider);
            var log = new BL.Compile.Core.Utility.LogHelper();
            log.GetType().GetField("LogEnabled", any).SetValue(log, false);
            // The begin and end calls bracket the written data, and the end call receives a CRC-16
            // generator.
            handler.GetType().GetMethod("BeginItemPack_Internal", any).Invoke(handler, new object[] { item, log, "Listlet", 1, 0, size, BL.Compile.Core.Ish.ItemStructureType.ListListlet });
            provider.Writer.Write(new byte[6 + 4]); // the listlet header and its one entry
            handler.GetType().GetMethod("EndItemPack").Invoke(handler, new object[] { item, log, new BL.Compile.Core.Ish.Crc16Generator() });

            // The ten bytes written between the calls account for 6 + 4, and the remaining eight
            // bytes are what the begin and end calls add.
            Assert.Equal(6 + 6 + 4 + 2, stream.Length);
        }

        [Fact]
        public void BcdCharUnpacksToItsDigit()
        {
            var reader = new BL.Compile.Core.Ish.ByteBufferStreamReader(new BL.Compile.Core.Ish.ByteBufferStream(new byte[] { 0x57 }), false);
            var fields = new BL.Compile.Core.Ish.Collections.FieldCollection();
            // With BCD and the upper nibble, 0x57 has 5 in its upper nibble, so the unpacked
            // character is '5'.
            new BL.Compile.Core.Ish.Layouts.CharFieldLayout("Digit", BL.Compile.Core.Ish.Layouts.CharEncoding.BCD, 0, BL.Compile.Core.Ish.Layouts.Nibble.Upper).Unpack(reader, fields, 0);
            Assert.Equal('5', ((BL.Compile.Core.Ish.Fields.CharField)fields[0]).Value);
        }

        [Fact]
        public void ByteArrayFileIsSplitByItsStoredPartitionLengths()
        {
            // One partition (type byte 0 is read as Normal) of one item whose ten data bytes hold "PARTITION".
            byte[] item = new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00, 0x0A }.Concat(Encoding.ASCII.GetBytes("PARTITION!")).ToArray();
            // The file holds the ASCII marker PARTITION, then five bytes ending with the item
            // length, 16 (six header bytes plus ten data bytes), then the item itself.
            byte[] file = Encoding.ASCII.GetBytes("PARTITION").Concat(new byte[] { 0, 0, 0, 0, (byte)item.Length }).Concat(item).ToArray();
            System.IO.File.WriteAllBytes("TELTERA.bin", file);

            // The file becomes a PBA whose single partition holds a single block containing the
            // ten data bytes.
            PbaObject pba = Compiler.ConverterPba("TELTERA.bin", "R02.00.00", "R02.00.00", ProductFamily.TELTERA);

            DataPartition partition = Assert.Single(pba.CodeplugData.DataPartitions);
            Assert.Equal("PARTITION!", Encoding.ASCII.GetString(Assert.Single(partition.DataBlocks).PacketValue));
        }

        [Fact]
        public void SavedByteArrayFileLoadsWithItsPartitionTypes()
        {
            var codeplug = new BL.Compile.Core.Ish.Codeplug(CPLayout_Standard.CPLayoutV1);
            foreach (PartitionType type in new[] { PartitionType.Secure, PartitionType.Factory })
            {
                // Both partitions are saved ReadOnly, each holding the two bytes 1 and 2.
                codeplug.Partitions.Add(new BL.Compile.Core.Ish.Partition(type, AccessRights.ReadOnly, new BL.Compile.Core.Ish.ByteBufferStream(new byte[] { 1, 2 }, 0, 2, true, true), false));
            }
            // The third argument is false here and true in the encrypted-save test.
            CallCompileServiceHelper("SavePackedByteArray", "saved.bin", codeplug, false);

            var loaded = (BL.Compile.Core.Ish.Codeplug)CallCompileServiceHelper("GetCodePlugforByteArrayFile", "saved.bin", false);

            Assert.Equal(new[] { PartitionType.Secure, PartitionType.Factory }, loaded.Partitions.Select(p => p.PartitionType).ToArray());
            // Partition order survives the round trip, while the second partition loads with
            // RW_Private access even though it was saved ReadOnly.
            Assert.Equal(AccessRights.RW_Private, loaded.Partitions[1].AccessRight);
        }

        [Fact]
        public void EncryptedSaveIsNotReportedDoneWithAnEmptyFile()
        {
            var codeplug = new BL.Compile.Core.Ish.Codeplug(CPLayout_Standard.CPLayoutV1);
            codeplug.Partitions.Add(new BL.Compile.Core.Ish.Partition(PartitionType.Normal, AccessRights.ReadWrite, new BL.Compile.Core.Ish.ByteBufferStream(new byte[] { 1, 2 }, 0, 2, true, true), false));
            bool saved;
            try
            {
                saved = (bool)CallCompileServiceHelper("SavePackedByteArray", "encrypted.bin", codeplug, true);
            }
            catch (System.Reflection.TargetInvocationException)
            {
                // A failure inside the helper arrives as TargetInvocationException and counts as
                // not saved.
                saved = false;
            }

            // The test passes when the save is not reported done, or when it is reported done and
            // the file holds at least one byte.
            Assert.True(!saved || new System.IO.FileInfo("encrypted.bin").Length > 0);
        }

        [Fact]
        public void ByteSearchFindsAMatchThatEndsTheArray()
        {
            // PARTITION is nine bytes long, so the first match is at 0. The character 1 sits at 9,
            // and the second match runs from 10 to 18, the last byte of the 19-byte array.
            var found = (List<int>)CallCompileServiceHelper("IndexOf", Encoding.ASCII.GetBytes("PARTITION1PARTITION"), Encoding.ASCII.GetBytes("PARTITION"));

            Assert.Equal(new[] { 0, 10 }, found);
        }

        [Fact]
        public void ConverterOfAFieldIsTheLatestVersionThatAppliesWhenAnotherFamilySitsBeside()
        {
            var assembly = typeof(CompileServiceSingleton).Assembly;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
            Type identifierType = assembly.GetType("BL.Compile.Service.Callback.CallbackIdentifier");
            // Builds an identifier through its non-public constructor and sets its family and
            // codeplug version.
            Func<ProductFamily, string, object> identifier = (family, version) =>
            {
                object id = Activator.CreateInstance(identifierType, true);
                identifierType.GetProperty("ProductFamily", flags).SetValue(id, family);
                identifierType.GetProperty("CPVersion", flags).SetValue(id, version);
                return id;
            };
            Type converters = assembly.GetType("BL.Compile.Service.Callback.CallbackWithIdentifier`1").MakeGenericType(typeof(string));
            // Creates a callback map of strings whose constructor takes the name "field".
            object map = Activator.CreateInstance(converters, flags, null, new object[] { "field" }, null);
            // Four converters are added out of version order, each labelled by family and version:
            // XTSSeries R02, P25Portable R02, XTSSeries R04 and XTSSeries R01.
            foreach (var converter in new[] { Tuple.Create(ProductFamily.XTSSeries, "R02.00.00"), Tuple.Create(ProductFamily.P25Portable, "R02.00.00"),
                Tuple.Create(ProductFamily.XTSSeries, "R04.00.00"), Tuple.Create(ProductFamily.XTSSeries, "R01.00.00") })
                converters.GetMethod("AddCallback", flags).Invoke(map, new[] { identifier(converter.Item1, converter.Item2), converter.Item1 + " " + converter.Item2 });

            // For XTSSeries at R03 the expected pick is R02. R04 is later than the version asked
            // for, R01 is older than R02, and the P25Portable entry belongs to another family.
            Assert.Equal("XTSSeries R02.00.00", converters.GetMethod("GetCallback", flags).Invoke(map, new[] { identifier(ProductFamily.XTSSeries, "R03.00.00") }));
        }
    }
}
