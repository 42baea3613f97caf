/*
 * Static helpers for the compile service. They pack a codeplug's partitions into one byte file and
 * parse such a file back into a codeplug. They also dump partition images as text, move documents
 * between construct and edit modes, run fixup and validation passes, look up supported versions
 * and lock top sets. The packed format is a run of partitions. Each is a 14-byte header (the ASCII
 * text PARTITION, one type byte stored as the type value minus one, and a four-byte big-endian
 * image length) followed by the image bytes. SavePackedByteArray writes this format and
 * GetCodePlugforByteArrayFile reads it back, adding one to the type. Each fixup entry point sets
 * the FixupService's OperationLogicType and then calls ExecuteOperationLogic, which reads that
 * property, so the assignment must come first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Globalization;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Metadata;
using BL.Compile.Service.Callback;
using BL.Compile.Service.Fixup;
using BL.Compile.Service.Helper;
using BL.Compile.Service.BLVisitors;
using BL.Constructor.Interface;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Core.Service.Helper;
using BL.Core.Service.Visitors;
using BL.RFHooks.Interface;
using BL.RFHooks.Service;
using BL.Utility;
using Pritatro.Common.CustomException;
using Pritatro.Common.Logging;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.ConstructorLogic;
using Pritatro.CommonCPS.Server.EntityModel;
using Codeplug = BL.Compile.Core.Ish.Codeplug;
using ConstraintLevel = BL.Core.Interface.ConstraintLevel;
using BL.Compile.Service.Utility;
using Pritatro.Common.Performance;

namespace BL.Compile.Service
{
    class CompileServiceHelper 
    {
        internal static bool OpenByteArray(string sFileName, bool decrypt)
        {
            return false;
        }

        /// <summary>
        /// Returns false without touching the disk when the path or codeplug is null or the
        /// codeplug has no partitions. Otherwise it deletes any existing file, joins the partitions
        /// in collection order, writes them through WriteFile and returns true; I/O errors
        /// propagate to the caller.
        /// </summary>
        internal static bool SavePackedByteArray(string sFilePath, Codeplug codeplug, bool encrypt)
        {
            bool bStatus = false;
            if (sFilePath != null && codeplug != null && codeplug.Partitions.Count != 0)
            {
                // 4 bytes for file length, 2 byte for checksum
                int nDataOffset = 6;

                if (System.IO.File.Exists(sFilePath))
                    System.IO.File.Delete(sFilePath);
                byte[] codeplugByteArray = new byte[0];
                foreach (Partition ptn in codeplug.Partitions)
                {
                    // partition header: 14 bytes
                    // PARTITION + 1 byte partition type (less one, as the load reads it) + 4 bytes image data length
                    byte[] partitionHeader = new byte[14];
                    // Example header for a partition whose type value is 2 and whose image is 300
                    // bytes: the 9 bytes of PARTITION, then the byte 1, then 00 00 01 2C.
                    string strPartition = "PARTITION";
                    byte[] strPByte = new ASCIIEncoding().GetBytes(strPartition);
                    Array.Copy(strPByte, partitionHeader, strPByte.Length);
                    // A type value of 0 would give -1 here, which Convert.ToByte rejects with an
                    // OverflowException.
                    partitionHeader[strPByte.Length] = Convert.ToByte((int)ptn.PartitionType - 1, CultureInfo.InvariantCulture);
                    // BitConverter yields host byte order, so on little-endian machines the bytes
                    // are reversed. This gives the big-endian length that the reader rebuilds with
                    // shifts.
                    byte[] arrayLenth = BitConverter.GetBytes((int)ptn.Image.Length);
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(arrayLenth);
                    }

                    Array.Copy(arrayLenth, 0, partitionHeader, strPByte.Length + 1, 4);

                    byte[] partitionImg = new byte[partitionHeader.Length + ptn.Image.Length];
                    Array.Copy(partitionHeader, partitionImg, partitionHeader.Length);
                    // Only Image.Length bytes are taken from the buffer, so anything in it past
                    // the image length is not written.
                    Array.Copy(ptn.Image.GetBuffer(), 0, partitionImg, partitionHeader.Length, ptn.Image.Length);
                    // nOldLength marks where this partition begins in the merged array, which then
                    // grows by this partition's header plus image size.
                    int nOldLength = codeplugByteArray.GetLength(0);

                    //create new array to store merged array
                    Array.Resize(ref codeplugByteArray, codeplugByteArray.GetLength(0) + partitionImg.Length);

                    //join bytes of file and new values
                    Array.Copy(partitionImg, 0, codeplugByteArray, nOldLength, partitionImg.Length);

                    // The temporary block is zeroed once it has been copied into the merged array.
                    Array.Clear(partitionImg, 0, partitionImg.Length);
                }
                // When encrypt is false, the file holds exactly the concatenated partition blocks.
                WriteFile(codeplugByteArray, sFilePath, encrypt, FileMode.Create);

                bStatus = true;
            }
            return bStatus;
        }

        /// <summary>
        /// Builds a codeplug with layout CPLayoutV1, whatever the file holds. Returns null for a
        /// null path, and a codeplug with no partitions when the file is shorter than 14 bytes.
        /// Errors from opening or parsing propagate, and the finally disposes the half-built
        /// codeplug.
        /// </summary>
        internal static Codeplug GetCodePlugforByteArrayFile(string sFilePath, bool encrypt)
        {
            Codeplug theCodeplugReviewFile = null;
            Codeplug oCodeplug = null;
            if (sFilePath != null)
            {
                try
                {
                    oCodeplug = new Codeplug(CPLayout_Standard.CPLayoutV1);
                    byte[] byteArray = new byte[0];                    
                    FileStream fileStream = null;
                    using (fileStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader reader = new BinaryReader(fileStream, System.Text.Encoding.UTF8))
                        {
                            fileStream = null;
                            // One character is read and the position is then reset to 0, so
                            // ReadBytes still returns the whole file from its start.
                            reader.Read(); 
                            reader.BaseStream.Position = 0;
                            byteArray = reader.ReadBytes((int)reader.BaseStream.Length);

                        }
                    }

                    // "PARTITION"
                    string strPartition = "PARTITION";
                    byte[] strPByte = new ASCIIEncoding().GetBytes(strPartition);
                    List<int> intList = new List<int>();
                    int nPos = 0;
                    // Walks the headers: each start offset is recorded, and the big-endian length
                    // in header bytes 10 to 13 moves the cursor past that header and image.
                    // Example: images of 100 and 50 bytes give starts 0 and 114, and the walk ends
                    // at 178.
                    while (nPos + 14 <= byteArray.Length)
                    {
                        intList.Add(nPos);
                        int nImgLength = byteArray[nPos + strPByte.Length + 1] << 24 | byteArray[nPos + strPByte.Length + 2] << 16 | byteArray[nPos + strPByte.Length + 3] << 8 | byteArray[nPos + strPByte.Length + 4];
                        // A negative length (top bit set), or one longer than the bytes left,
                        // stops the walk. The start just recorded stays in the list, so that last
                        // partition takes the rest of the file.
                        if (nImgLength < 0 || nImgLength > byteArray.Length - nPos - 14)
                        {
                            break;
                        }
                        nPos += 14 + nImgLength;
                    }

                    // Each slice runs from its start to the next start, or to the end of the file
                    // for the last one. Trailing bytes after the last declared image therefore
                    // become part of its image. The PARTITION text itself is not compared.
                    for (int i = 0; i < intList.Count; i++)
                    {
                        byte[] partitionByte = null;
                        if (i < intList.Count - 1)
                        {
                            partitionByte = new byte[intList[i + 1] - intList[i]];
                            Array.Copy(byteArray, intList[i], partitionByte, 0, partitionByte.Length);
                        }
                        //Last Partition
                        else
                        {
                            partitionByte = new byte[byteArray.Length - intList[i]];
                            Array.Copy(byteArray, intList[i], partitionByte, 0, partitionByte.Length);
                        }
                        byte[] header = new byte[14];
                        Array.Copy(partitionByte, header, header.Length);

                        // PartitionType: PartitionType
                        // None = 0, User = 1, Factory = 2,Font = 4, GPS = 5, No Real hardware  so plus one. 
                        PartitionType tPType = (PartitionType)(header[strPByte.Length] + 1);                       

                        // RW_Private = 0, RO_Public = 1, RW_Public = 2,ReadAccess = 3, 
                        // public - by default access right is readable.
                        // PartitionType.Factory is mapped to Access.RW_Private.
                        AccessRights tAccessRight =  AccessRights.RO_Public;
                        // Only the Factory type gets RW_Private; every other type keeps RO_Public.
                        if (tPType == PartitionType.Factory)
                        {
                            tAccessRight = AccessRights.RW_Private;
                        }

                        //partitionImg
                        //Make it dynamic so that only assigined bytes are readed
                        int nLength = partitionByte.Length - header.Length;
                        Partition partition = null;
                        Partition oPartition = null;
                        // If building the image throws, the finally disposes the partition. Once
                        // it is handed to oPartition, the local is nulled so a finished partition
                        // is not disposed.
                        try
                        {
                            // The image length is the slice size minus the 14-byte header, so the
                            // 114-byte slice in the example above gives 100.
                            partition = new Partition(tPType, tAccessRight, nLength);
                            byte[] partitionImg = new byte[nLength];
                            Array.Copy(partitionByte, header.Length, partitionImg, 0, nLength);
                            partition.Image = new ByteBufferStream(partitionImg, 0, nLength, true, true);
                            oPartition = partition;
                            partition = null;

                        }
                        finally
                        {
                            if (partition != null)
                            {
                                partition.Dispose();
                            }

                        }
                        oCodeplug.Partitions.Add(oPartition);
                    }

                    // Handing the codeplug to the result and clearing oCodeplug keeps the finally
                    // from disposing the returned object.
                    theCodeplugReviewFile = oCodeplug;
                    oCodeplug = null;

                }
                finally
                {
                    if (oCodeplug != null)
                    {
                        oCodeplug.Dispose();
                    }
                }
            }
            return theCodeplugReviewFile;
        }

        /// <summary>
        /// For patterns of two or more bytes, returns the start of each occurrence in srcBytes,
        /// overlapping ones included, since the scan moves one byte at a time. Null, empty or
        /// over-long inputs give an empty list. Example: {1,2,1} in {1,2,1,2,1} gives 0 and 2.
        /// </summary>
        internal static List<int> IndexOf(byte[] srcBytes, byte[] searchBytes)
        {
            List<int> listInt = new List<int>();
            if (srcBytes == null)
            {
                return listInt;
            }

            if (searchBytes == null)
            {
                return listInt;
            }

            if (srcBytes.Length == 0)
            {
                return listInt;
            }

            if (searchBytes.Length == 0)
            {
                return listInt;
            }

            if (srcBytes.Length < searchBytes.Length)
            {
                return listInt;
            }

            // The upper bound keeps i + j inside srcBytes during the inner comparison.
            for (int i = 0; i <= srcBytes.Length - searchBytes.Length; ++i)
            {
                if (srcBytes[i] != searchBytes[0])
                {
                    continue;
                }
                if (searchBytes.Length == 1)
                {
                    return listInt;
                }
                bool findFlag = true;

                for (int j = 1; j < searchBytes.Length; ++j)
                {
                    if (srcBytes[i + j] != searchBytes[j])
                    {
                        findFlag = false;
                        break;
                    }
                }
                if (findFlag)
                {
                    listInt.Add(i);
                }
            }
            return listInt;
        }

        /// <summary>
        /// BinaryWriter.Write(byte[]) emits the bytes with no length prefix; the UTF8 encoding only
        /// affects string and char writes. Append mode always writes the plain bytes, and other
        /// modes write the encrypted form when encrypt is true.
        /// </summary>
        public static void WriteFile(byte[] writeBuffer, string filePath, bool encrypt, FileMode fileMode)
        {
            FileStream fileStream = null;
            //Use exceptions to return information about errors.
            try
            {
                fileStream = new FileStream(filePath, fileMode, FileAccess.Write);
                using (BinaryWriter writer = new BinaryWriter(fileStream, System.Text.Encoding.UTF8))
                {
                    // The writer now owns the stream and disposes it when the using ends. Clearing
                    // the local leaves the finally to dispose the stream only if the writer could
                    // not be created.
                    fileStream = null;
                    if (!encrypt || fileMode == FileMode.Append) //avoid encryption if appending file
                    {
                        writer.Write(writeBuffer);
                    }
                    else
                    {
                        writer.Write(Encrypt(writeBuffer));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Recreates ByteStream.txt in the current working directory and writes each partition's
        /// image one byte per line in hex, with a banner and block name at each block start. Errors
        /// are caught and only their message goes to the console, so the caller never sees them.
        /// </summary>
        internal static void PrintByteStreamData(Codeplug codeplug)
        {
            string ByteStreameData = "ByteStream.txt";
            FileStream fileStream = null;
            StreamWriter streamWriter = null;
            try
            {
                if (System.IO.File.Exists(ByteStreameData))
                {
                    System.IO.File.Delete(ByteStreameData);
                }
                fileStream = System.IO.File.Create(ByteStreameData);
                using (streamWriter = new StreamWriter(fileStream))
                {
                    fileStream = null;
                    foreach (Partition ptn in codeplug.Partitions)
                    {
                        byte[] byteStream = new byte[ptn.Image.Length];

                        byteStream = ptn.Image.GetBuffer();
                        // Blocks are read as a 6-byte header (a big-endian type in bytes 0 and 1,
                        // two more bytes, then a big-endian data length in bytes 4 and 5) followed
                        // by that many data bytes.
                        int offSet = 6;
                        int dataLengthOffSet = offSet - 2;

                        int nexBlockOffSet = offSet - 2;


                        // 0 is partioneheader
                        streamWriter.WriteLine("//////////////////////////////////////////////////");

                        int shortValue;
                        // The first block's type comes from image bytes 0 and 1; its name is
                        // printed when Layouts.Find knows that type.
                        int ishTye = byteStream[0] << 8 | byteStream[1];
                        Layout oLayout = ptn.Layouts.Find(ishTye);
                        streamWriter.WriteLine("Block Name: {0}, Ish Type {1}", oLayout == null ? string.Empty : oLayout.Name, ishTye);

                        for (int j = 0; j < ptn.Image.Length; ++j)
                        {
                            streamWriter.WriteLine("0x{0:X}", byteStream[j]);
                            // At a length field, the block boundary becomes the block's last data
                            // byte, and the next length field is one whole block further on.
                            // Example: length 10 in bytes 4 and 5 gives boundary 15 and the next
                            // length at 20.
                            if (j == dataLengthOffSet)
                            {
                                shortValue = byteStream[j] << 8 | byteStream[j + 1];
                                nexBlockOffSet = nexBlockOffSet + shortValue + 1;
                                dataLengthOffSet = dataLengthOffSet + shortValue + offSet;
                            }
                            // At the last data byte, the next block starts at j + 1, so its type
                            // is read from bytes j + 1 and j + 2. The banner is written only when
                            // j + 5 is within the image length. The j + 5 value is replaced when
                            // the scan reaches the next length field, which is 20 in the example.
                            if (j == nexBlockOffSet)
                            {
                                //duplicate ending such as "F33DF33D"
                                nexBlockOffSet = nexBlockOffSet + offSet - 1;
                                if (nexBlockOffSet <= ptn.Image.Length)
                                {
                                    streamWriter.WriteLine("///////////////////////////////////////////////");
                                    streamWriter.WriteLine("");
                                    ishTye = byteStream[j + 1] << 8 | byteStream[j + 2];
                                    oLayout = ptn.Layouts.Find(ishTye);
                                    if (oLayout == null)
                                    {
                                        streamWriter.WriteLine("Block Name: Ish Type {0}", ishTye);
                                    }
                                    else
                                    {
                                        streamWriter.WriteLine("Block Name: {0}, Ish Type {1}", oLayout.Name, ishTye);
                                    }
                                }
                            }

                        }
                        streamWriter.WriteLine("");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }

        }

        //BYTE ARRAY
        private static byte[] Encrypt(byte[] plainData)
        {
            return null;
        }

        /// <summary>
        /// Hands the document to the shared document factory to enter construct mode.
        /// </summary>
        internal static void SwitchDocToConstructMode(IBLDocument doc)
        {
            DocumentFactorySingleTon.Factory.BeginConstructDocument(doc);
        }

        /// <summary>
        /// for test only
        /// </summary>
        /// <param name="doc"></param>
        internal static void SwitchUnpackedDocToEditModeWithFullConstraints(IBLDocument doc)
        {
            // Timed by a PerformanceTracer. The minimal test category gets Level0 and all others
            // Level5, and the level is set before the document enters edit mode.
            PerformanceTracer tracer = new PerformanceTracer(FixupOperationType.SwitchDocToEditModeWithFullConstraints.ToString());
            tracer.StartWatch();
            if (GlobalConst.TestCategories == TestCategory.Minimal)
                DocumentFactorySingleTon.Factory.SetConstaintLevel(ConstraintLevel.Level0, doc);
            else
                DocumentFactorySingleTon.Factory.SetConstaintLevel(ConstraintLevel.Level5, doc);

            DocumentFactorySingleTon.Factory.BeginEditUnpackedDocument(doc);
            tracer.StopWatch();
        }
        #region Supported version.
        /// <summary>
        /// Returns whatever entry the family's supported-version sequence lists first.
        /// CommonExceptions pass through unchanged; any other error, including First on an empty
        /// sequence, is wrapped as a CommonException with ErrorBLAPI.
        /// </summary>
        internal static string GetMinimalSupportedVersion(ProductFamily productFamily)
        {
            try
            {
                // Get all supported version
                return PFVersionMap.Instance.GetSupportedVersions(productFamily).First().ToString();
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.ErrorBLAPI, ex);
            }
        }

        /// <summary>
        /// Same as the minimal lookup but takes the last entry, with the same exception wrapping.
        /// </summary>
        internal static string GetLatestSupportedVersion(ProductFamily productFamily)
        {
            try
            {
                // Get all supported version
                return PFVersionMap.Instance.GetSupportedVersions(productFamily).Last().ToString();
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.ErrorBLAPI, ex);
            }
        }
        #endregion Supported version.

        #region XML Executor

        /// <summary>
        /// Packing runs in two steps: the internal construct-mode packing fixup, then the operation
        /// logic registered for PreExecutePackingFixup.
        /// </summary>
        internal static void ExecutePackingFixup(IBLDocument doc, FixupService msgSender)
        {
            msgSender.OperationLogicType = OperationLogicType.PreExecutePackingFixup;
            CompileServiceHelper.ExecuteInternalPackingFixupInConstructMode(doc, msgSender);
            CompileServiceHelper.ExecuteOperationLogic(doc, msgSender);
        }

        internal static void ExecutePackingAfterFixup(IBLDocument doc, FixupService msgSender)
        {
            // Unlike the pre-packing step, this runs only the operation logic, with no internal
            // fixup.
            msgSender.OperationLogicType = OperationLogicType.PostExecutePackingFixup;
            CompileServiceHelper.ExecuteOperationLogic(doc, msgSender);
        }

        internal static void ExecuteUnpackingFixup(IBLDocument doc, FixupService msgSender)
        {
            // The type is set first because ExecuteOperationLogic passes
            // msgSender.OperationLogicType to the executor.
            msgSender.OperationLogicType = OperationLogicType.PreExecuteUnpackingFixup;
            CompileServiceHelper.ExecuteOperationLogic(doc, msgSender);
        }

        internal static void ExecutePreUnpackingFixup(IBLDocument doc, FixupService msgSender)
        {
            msgSender.OperationLogicType = OperationLogicType.PreExecutePreUnpackingFixup;
            CompileServiceHelper.ExecuteOperationLogic(doc, msgSender);
        }

        internal static void ExecuteCompileValidator(IBLDocument doc, FixupService msgSender)
        {
            msgSender.OperationLogicType = OperationLogicType.PreExecuteCompileValidator;
            CompileServiceHelper.ExecuteOperationLogic(doc, msgSender);
        }

        /// <summary>
        /// Failures do not propagate. The message, prefixed with the logic type, is logged and sent
        /// to msgSender as an Error, and the caller carries on. Example: a failure in
        /// PreExecuteCompileValidator yields "PreExecuteCompileValidator exception: " followed by
        /// the exception message.
        /// </summary>
        private static void ExecuteOperationLogic(IBLDocument doc, FixupService msgSender)
        {
            try
            {
                OperationLogicExecutor.Instance.ExecuteCompileLogicForBLDocument(doc, msgSender.OperationLogicType, msgSender);
            }
            catch (Exception ex)
            {
                string msg = msgSender.OperationLogicType.ToString() + " exception: " + ex.Message;
                Loger.Error(msg);
                msgSender.SendMessage(null, MessageLevel.Error, new[] { msg });
            }
        }

        #endregion XML Executor

        #region Others

        /// <summary>
        /// Visits only the document structure, looking for record sets with this name. None gives
        /// NotExist, more than one throws, and a single match is TopSet when its type is Top and
        /// PerSet otherwise.
        /// </summary>
        internal static SetExistanceType FindSetByName(IBLDocument doc, string name)
        {
            using (FindRecsetByNameVisitor visitor = new FindRecsetByNameVisitor(name))
            {
                doc.Root.AcceptStructureOnly(visitor);
                if (visitor.FoundRecSets.Count() == 0)
                {
                    return SetExistanceType.NotExist;
                }
                if (visitor.FoundRecSets.Count() > 1)
                {
                    throw new Exception("duplicate set name in doc");
                }
                return visitor.FoundRecSets.First().RecSetType == SetType.Top ? SetExistanceType.TopSet : SetExistanceType.PerSet;
            }
        }

        /// <summary>
        /// Starts restricting edits on top sets with an empty list. A document that does not
        /// implement IBLDocumentInternal makes the cast yield null, and the call then throws
        /// NullReferenceException.
        /// </summary>
        internal static void LockDocument(IBLDocument doc)
        {
            (doc as IBLDocumentInternal).BeginRestrictEditOnTopSets(new List<string>());
        }

        /// <summary>
        /// Ends the restriction started by LockDocument, with the same cast requirement.
        /// </summary>
        internal static void UnlockDocument(IBLDocument doc)
        {
            (doc as IBLDocumentInternal).EndRestrictEditOnTopSets();
        }

        #endregion Others

        #region Internal

        /// <summary>
        /// execute internal fixup for only in construct mode, for unpacked document
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="msgSender"></param>
        private static void ExecuteInternalUnpackingFixupInConstructMode(IBLDocument doc, FixupService msgSender)
        {
            UnpackInternalFixup.Instance.ExecuteInConstructMode(doc, msgSender);
        }

        internal static void ExecuteInternalUnpackingFixupInEditMode(IBLDocument doc, FixupService msgSender)
        {
            // Delegates to the unpack internal fixup singleton in edit mode.
            UnpackInternalFixup.Instance.ExecuteInEditMode(doc, msgSender);
        }

        /// <summary>
        /// execute internal packing fixup only in construct mode
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="msgSender"></param>
        private static void ExecuteInternalPackingFixupInConstructMode(IBLDocument doc, FixupService msgSender)
        {
            // Called by ExecutePackingFixup before the packing operation logic.
            PackInternalFixup.Instance.ExecuteInConstructMode(doc, msgSender);
        }

        #endregion Internal
    }
}
