/*
 * Reads field values out of codeplug blocks held in a PbaObject or in a raw byte buffer. Each
 * ReadField overload derives a byte offset and byte length from the field layout or a validation
 * descriptor and checks them against the block data. The first overload then unpacks the value
 * through an Unpacker configured with the byte order and layout standard. The validation overload
 * copies the raw bytes into one ValidationField per block, and the buffer overload wraps the bytes
 * in a single ISH item before unpacking. Blocks are chosen by ISH type and, in the first overload,
 * optionally by ISH ID.
 */
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using IshItem = Pritatro.Common.Communication.CommonUtil.IshItem;
using IshItemCollection = Pritatro.Common.Communication.CommonUtil.IshItemCollection;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Collections.Generic;
using System.Linq;
using System;



namespace BL.Compile.Service
{
    class PBAParser
    {
        #region Generic utility

        /// <summary>
        /// Block ID sentinel: passing -1 as FieldParameters.BlkID makes ReadField read every block
        /// of the given type instead of one.
        /// </summary>
        internal const int PARSE_ALL_INSTANCES = -1;

        /// <summary>
        /// Returns one CPFieldData per matching block, in collection order. Each entry is added
        /// before the range checks, so a block whose range check fails still leaves an entry whose
        /// Value was never assigned.
        /// </summary>
        public static List<ICPFieldData> ReadField(PbaObject pba, FieldParameters fieldParam)
        {
                  

            Unpacker unpacker = new Unpacker(fieldParam.IsBigEndian, fieldParam.cpLayoutStd);

            List<ICPFieldData> cpFieldDataList = new List<ICPFieldData>();
            CPFieldData cpFieldData = null;

            int blkType = fieldParam.BlkType;
            int blkID = fieldParam.BlkID;
            int byteOffset = fieldParam.FieldLayout.Offset;
            // bitSize is always a whole number of bytes here; for a layout Size of 4 it is 32, and
            // wantedByteLength below becomes 4.
            int bitSize = fieldParam.FieldLayout.Size * 8;

           
	
            IshItemCollection ish = pba.GetCodeplugInIshItemCollection();

            foreach (KeyValuePair<IshHeader, IshItem> pair in ish)
            {
                if (pair.Key.IshType != blkType)
                {
                    continue;
                }

                // for paralle sets
                if (blkID != PARSE_ALL_INSTANCES && pair.Key.IshID != blkID)
                {
                    continue;
                }

                // set a list cpFieldData
                cpFieldData = new CPFieldData();
                cpFieldDataList.Add(cpFieldData);
 

                // Only non-legacy codeplugs throw here. Legacy ones skip the throw and are caught
                // by the later range check, which logs instead. This test ignores the indicator
                // byte and the checksum.
                if (pair.Value.Data.Length <byteOffset + bitSize / 8 && !fieldParam.IsLegacyCodeplug)//divided by 8 should not use right shift
                {
                    throw new OverflowException("exceed the block boundary");
                }

                int tempByteOffset = byteOffset;

                // When blocks start with an indicator byte, the field data sits one byte later
                // than the layout offset.
                if (fieldParam.ContainISHIndicator)
                {
                    tempByteOffset++;
                }


                int wantedByteLength = bitSize / 8;
                if (bitSize % 8 != 0)
                {
                    wantedByteLength++;
                }
                                                                       
                // Truncate checksum characters

                int dataLength = pair.Value.Data.Length;
                if (fieldParam.ContainChecksum)
                {
                    dataLength = dataLength - 2;   // Truncate checksum characters
                }

                // The start must lie before the checksum-trimmed length, while the end is checked
                // against the full data length. For example, with 10 data bytes, offset 8, Size 2
                // and an indicator byte, the start is 9 and the end is 11, so the block is only
                // logged as out of range.
                if (tempByteOffset < dataLength && tempByteOffset + wantedByteLength <= pair.Value.Data.Length)   // Check for overflow
                {
                    byte[] dataBytes = new byte[wantedByteLength];
                    Array.Copy(pair.Value.Data, tempByteOffset, dataBytes, 0, wantedByteLength);

                    // The unpacker decodes from the whole ISH item using the layout and indicator
                    // flag; only the first field it returns is used, and an empty result throws.
                    FieldCollection fldColl = unpacker.UnpackFieldsFromCompositeBlock(pair.Value,
                        fieldParam.FieldLayout, fieldParam.ContainISHIndicator);

                    if (fldColl.Count() == 0)
                    {
                        throw new Exception("cannot unpack the field: " + fieldParam.FieldLayout.Name);
                    }

                    // Only one field return.
                    cpFieldData.Value = (fldColl[0] as IFieldValue).FieldValue;

                    // A specific block ID stops after the first block read successfully; in
                    // all-instances mode every matching block is read.
                    if (blkID != PARSE_ALL_INSTANCES)
                    {
                        break; // break out the foreach loop
                    }
                    else // parse all instalnces 
                    {
                        continue;
                    }
                }
                else
                {
                    // Out-of-range blocks are logged rather than thrown, with an extra log line
                    // for non-legacy codeplugs.
                    Loger.Error("Out of range when extract field value from pba: " + fieldParam.FieldLayout.Name);
                    if (!fieldParam.IsLegacyCodeplug)
                    {
                        Loger.Error("Out of Range for non-legacy codeplug " + fieldParam.FieldLayout.Name);
                    }
                }                
            }

            return cpFieldDataList;
        }

        //for validation
        public static List<ValidationField> ReadField(PbaObject pba, ValidationField validationFieldBase, FieldParameters fieldParam)
        {

            // Validation read: for every block of the type, regardless of ID, it clones the base
            // descriptor, stamps the block and partition IDs and copies the raw field bytes into
            // Content. No unpacking is done.
            List<ValidationField> output = new List<ValidationField>();



            Unpacker unpacker = new Unpacker(fieldParam.IsBigEndian, fieldParam.cpLayoutStd);

           
            CPFieldData cpFieldData = new CPFieldData();

            int blkType = fieldParam.BlkType;

            // Sets BlockType on the caller's base object, so every clone made below carries it
            // too.
            validationFieldBase.BlockType = (ushort)blkType;
           
            

            // Make sure that blkType is based on the FieldLayout, 
            int byteOffset;
            int bitSize;
            
            // A zero LengthInBits means use the layout's offset and size. Otherwise the
            // descriptor's bit values are used: OffsetInBits 20 and LengthInBits 12 give byte
            // offset 2 and bit size 12.
            if (validationFieldBase.LengthInBits == 0)
            {
                byteOffset = fieldParam.FieldLayout.Offset;
                bitSize = fieldParam.FieldLayout.Size * 8;
            }
            else
            {
                byteOffset = System.Convert.ToInt32(validationFieldBase.OffsetInBits / 8);
                bitSize = System.Convert.ToInt32(validationFieldBase.LengthInBits);
            }
           
            IshItemCollection ish = pba.GetCodeplugInIshItemCollection();

            foreach (KeyValuePair<IshHeader, IshItem> pair in ish)
            {
                if (pair.Key.IshType != blkType)
                {
                    continue;
                }

                ValidationField tmpValidationField = new ValidationField(validationFieldBase);
                tmpValidationField.BlockID = pair.Key.IshID;
                tmpValidationField.PartitionID = pair.Key.PartitionNumber;

                // Compares against whole bytes only; in the example above, 2 plus 12/8 gives 3, so
                // a 3-byte block passes this test even though two bytes are copied from offset 2.
                if (pair.Value.Data.Length < byteOffset + bitSize / 8)
                {
                    throw new OverflowException("exceed the block boundary");
                }

                int tmpByteOffset = byteOffset;

                // IDEN blocks are read one byte later, and the reported bit offset moves by the
                // same 8 bits.
                if (fieldParam.ProductFamily == ProductFamily.IDEN)
                {
                    tmpByteOffset++;
                    tmpValidationField.OffsetInBits = tmpValidationField.OffsetInBits + 8;
                }


                // Rounds partial bytes up: 12 bits need 2 bytes.
                int wantedLength = bitSize / 8;

                if (bitSize % 8 != 0)
                {
                    wantedLength++;
                }

                tmpValidationField.Content = new byte[wantedLength];
                Array.Copy(pair.Value.Data, tmpByteOffset, tmpValidationField.Content, 0, wantedLength);

                output.Add(tmpValidationField);

                // for validation, don't break the foreach loop now because there may be more than 1 blocks under 1x.                        	
            }

            return output;
        }


        /// <summary>
        /// Reads one field from a buffer holding part of a block that starts at absolute position
        /// Blockoffset. The layout offset is absolute, so the buffer must cover it: with
        /// Blockoffset 16, offset 20 and Size 2, the buffer needs at least 6 bytes.
        /// </summary>
        public static CPFieldData ReadField(byte[] block, int Blockoffset, FieldParameters fieldParam)
        {

           
            Unpacker unpacker = new Unpacker(fieldParam.IsBigEndian, fieldParam.cpLayoutStd);

            CPFieldData cpFieldData = new CPFieldData();

            int blkType = fieldParam.BlkType;
            int blkID = fieldParam.BlkID;
            int byteOffset = fieldParam.FieldLayout.Offset;
            int bitSize = fieldParam.FieldLayout.Size * 8;

         

            if (block.Length + Blockoffset < byteOffset + bitSize / 8)
            {
                throw new OverflowException("exceed the block boundary");
            }

            // Converts the absolute offset to one relative to the buffer (4 in the example, 5 for
            // IDEN). A negative result means the field starts before the buffer and throws.
            int tmpByteOffset = byteOffset - Blockoffset;
            if (fieldParam.ProductFamily == ProductFamily.IDEN)
            {
                tmpByteOffset++;
            }

            if (tmpByteOffset < 0)
            {
                throw new OverflowException("the  index is not right");
            }

            IshItem ishitem;
            // The buffer is wrapped in a fresh IshItem so the composite-block unpacker can read
            // it. Blockoffset is passed along so the unpacker can place the layout offset within
            // the buffer.
            ishitem = new IshItem();
            ishitem.Data = block;

            FieldCollection fldColl = unpacker.UnpackFieldsFromCompositeBlock(ishitem,
                                                        fieldParam.FieldLayout, fieldParam.ContainISHIndicator, Blockoffset);


            if (fldColl.Count() == 0)
            {
                throw new Exception("cannot unpack the field: " + fieldParam.FieldLayout.Name);
            }

            // Only one field return.
            cpFieldData.Value = (fldColl[0] as IFieldValue).FieldValue;


            return cpFieldData;
        }
        #endregion


    }
}
