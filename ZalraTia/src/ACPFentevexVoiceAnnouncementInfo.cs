using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace ZalraTia
{
  /// <summary>
  /// This class struct is used to keep FentevexVoiceAnnouncementInfo data together with the Catalog list in the ACPFentevexVoiceAnnouncementCatalog class
  /// </summary>
  public class ACPFentevexVoiceAnnouncementInfo : IEquatable<ACPFentevexVoiceAnnouncementInfo>, INotifyPropertyChanged
  {
    #region Constant defintions
    // bit length's defined for ISH packing format
    // See FENTEVEX Data Network Application Interface (DNAI) SDS Programming Guide section 6.1
    private const int ISH_ITEM_INFORMATION_OVERHEAD              = 6;
    private const int ISH_CRC_OVERHEAD                           = 2;
    private const int ISH_ITEM_STRUCTURE_INDICATOR_FIELD         = 1;
    /// <summary>
    /// Standard item overhead is 6 + 2 + 1 = 9 bytes. The list header and listlet totals below
    /// build on it.
    /// </summary>
    private const int ISH_ITEM_STANDARD_OVERHEAD                 = ISH_ITEM_INFORMATION_OVERHEAD + ISH_CRC_OVERHEAD + ISH_ITEM_STRUCTURE_INDICATOR_FIELD;
    private const int ISH_LIST_NAVIGATION_DATA_OVERHEAD          = 4;
    private const int ISH_LIST_HEADER_CONFIGURATION_OVERHEAD     = 14;
    private const int ISH_LIST_HEADER_TOTAL_OVERHEAD             = ISH_ITEM_STANDARD_OVERHEAD + ISH_LIST_NAVIGATION_DATA_OVERHEAD + ISH_LIST_HEADER_CONFIGURATION_OVERHEAD;
    private const int ISH_EXTENSIBLE_LIST_LISTLET_ENTRY_QUANTITY_OVERHEAD    = 2;
    private const int ISH_EXTENSIBLE_LIST_LISTLET_ENTRY_TOTAL_OVERHEAD       = ISH_ITEM_STANDARD_OVERHEAD + ISH_LIST_NAVIGATION_DATA_OVERHEAD + ISH_EXTENSIBLE_LIST_LISTLET_ENTRY_QUANTITY_OVERHEAD;
    private const int ELL_LLEQ_MAX                               = 2000; // maximum length of the LLE in bytes 
    #endregion

    #region Instance Data
    private byte[] compressedData;
    private string filename;

    private FentevexVoiceFileCompressionCode compressionCode;
    private int compressedDataLength;
    private int estimatedPackSize;
    private int referenceCount;
    private int compressionParam;
    private int voiceDurationMS;
    private uint checkSum32;
    #endregion

    #region Properties

    /// <summary>
    /// Get voice file data byte array (internal)
    /// </summary>
    internal byte[] CompressedData
    {
      get
      {
        return compressedData;
      }
    }

    /// <summary>
    /// Get voice compression parameter (internal)
    /// </summary>
    internal int CompressionParam
    {
      get
      {
        return compressionParam;
      }
    }

    /// <summary>
    /// Get voice filename
    /// </summary>
    public string FileName
    {
      get
      {
        return filename;
      }
    }

    /// <summary>
    /// gets voice file compression type (internal)
    /// </summary>
    internal FentevexVoiceFileCompressionCode CompressionCode
    {
      get
      {
        return compressionCode;
      }
    }

    /// <summary>
    /// Get voice file (internal)
    /// </summary>
    internal int CompressedDataLength
    {
      get
      {
        return compressedDataLength;
      }
    }

    /// <summary>
    /// Get voice file crc32 checksum (internal)
    /// </summary>
    internal UInt32 CheckSum32
    {
      get
      {
        return checkSum32;                
      }
    }

    /// <summary>
    /// Get voice file packed size (internal)
    /// </summary>
    internal int EstimatedPackSize
    {
      get
      {
        return estimatedPackSize;
      }
    }

    /// <summary>
    /// Get voice file duration in ms (internal)
    /// </summary>
    internal int VoiceDurationMS
    {
      get
      {
        return voiceDurationMS;
      }
    }

    /// <summary>
    /// Get voice filename without the path (internal)
    /// </summary>
    internal string ShortFileName
    {
      get
      {
        string shortFn = "";
        try
        {
          // A null filename returns null here. Invalid path characters throw, so the result stays
          // "".
          shortFn = Path.GetFileNameWithoutExtension(filename);
        }
        catch { }
        return shortFn;
      }
    }

    /// <summary>
    /// Add codeplug reference (internal)
    /// </summary>
    internal void AddCodeplugReference()
    {
      referenceCount++;
    }

    /// <summary>
    /// Remove codeplug reference (internal)
    /// </summary>
    internal void RemoveCodeplugReference()
    {
      // The count never drops below zero, so an extra remove leaves the item unreferenced instead
      // of negative.
      if (referenceCount > 0)
        referenceCount--;
    }

    /// <summary>
    /// Check if catalog item is referenced (internal)
    /// </summary>
    internal bool IsCodeplugReferenced
    {
      get
      {
        return referenceCount > 0;
      }
    }

    /// <summary>
    /// Get an empty voice annunciation catalog item (internal)
    /// </summary>
    internal static ACPFentevexVoiceAnnouncementInfo EmptyVoiceAnnouncementInfo
    {
      get
      {
        // Each access builds a new instance with an empty name, so its duration is 0 and its pack
        // estimate would be 0.
        return new ACPFentevexVoiceAnnouncementInfo("", FentevexVoiceFileCompressionCode.Unsupported /* RM Equivalent of None */, 0, 0, 0);
      }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Private constructor
    /// </summary>
    private ACPFentevexVoiceAnnouncementInfo() 
    { 
    }

    /// <summary>
    /// Internal constructor
    /// </summary>
    internal ACPFentevexVoiceAnnouncementInfo(string file,
                                FentevexVoiceFileCompressionCode compression,
                                int compressionParameter,
                                int rawDataLength,
                                UInt32 crc32)
    {
      filename             = file;
      compressionCode      = compression;
      compressedDataLength = rawDataLength;
      compressionParam     = compressionParameter;
      // This must stay after compressionCode, compressedDataLength and compressionParam are
      // assigned, because calculateDuration reads all three.
      voiceDurationMS      = calculateDuration();
      estimatedPackSize    = calculateEstimatedPackSize();
      checkSum32           = crc32;
      referenceCount       = 0;
    }

    /// <summary>
    /// Public constructor
    /// </summary>
    public ACPFentevexVoiceAnnouncementInfo(string file,
                                FentevexVoiceFileCompressionCode compression,
                                int compressionParameter,
                                byte[] data,
                                int rawDataLength)
    {
      filename             = file;
      // This constructor leaves pack size, checksum and duration at 0 and computes none of them.
      estimatedPackSize    = 0;
      checkSum32           = 0;
      voiceDurationMS      = 0;
      compressedData       = data;
      compressionCode      = compression;
      compressedDataLength = rawDataLength;
      compressionParam     = compressionParameter;
     }
    #endregion

    #region Public/Internal Methods

    /// <summary>
    /// Gets/Sets the validity of the catalog item (internal)
    /// </summary>
    internal Boolean ItemValidity
    {
      get
      {
        /* Intentionally left blank, the item is always valid */
        return true;
      }
      // The assigned value is discarded, so the getter always reports true.
      set
      {
        /* Intentionally left blank. Do nothing */
      }
    }

    /// <summary>
    /// Gets/Sets the visibility of the voice anunnciation catalog item (internal)
    /// </summary>
    internal Boolean ItemVisibility
    {
      get
      {
        /* Intentionally left blank, the message will always be visible */
        return true;
      }
      set
      {
        /* Intentionally left blank. Do nothing */
      }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// calculate the estimated pack size of the object (private)
    /// </summary>
    private int calculateEstimatedPackSize()
    {
      int filenameSize;
      int fileSize;
      if ((ShortFileName != null) && (ShortFileName.Length > 0))
      {
        int numElements;
        if (compressedDataLength <= ELL_LLEQ_MAX)
        {
          numElements = 1;
        }
        else
        {
          // Ceiling division gives the number of listlet entries of at most 2000 bytes each.
          // Example: 4500 bytes gives 4500 / 2000 = 2, and 2 * 2000 < 4500 makes it 3.
          numElements = compressedDataLength/ELL_LLEQ_MAX;
          if((numElements*ELL_LLEQ_MAX) < compressedDataLength)
          {
            numElements++;
          }
        }
        // List header overhead is 9 + 4 + 14 = 27 bytes, plus the 1-byte structure indicator, the
        // UTF-8 name bytes and one more byte. Example: "alert" gives 27 + 1 + 5 + 1 = 34.
        filenameSize = ISH_LIST_HEADER_TOTAL_OVERHEAD + ISH_ITEM_STRUCTURE_INDICATOR_FIELD +
                      Encoding.UTF8.GetByteCount(ShortFileName) + 1;
        // Each listlet entry costs 9 + 4 + 2 = 15 bytes. Example: 3 entries for 4500 bytes gives
        // 45 + 4500 = 4545, so with the 34-byte name the total is 4579.
        fileSize     = (numElements*ISH_EXTENSIBLE_LIST_LISTLET_ENTRY_TOTAL_OVERHEAD) + compressedDataLength;
      }
      else
      {
        // With no usable short name the estimate is 0, whatever the data length.
        return 0;
      }
      return filenameSize + fileSize;
    }

    /// <summary>
    /// calculate the voice file duration in ms (private)
    /// </summary>
    private int calculateDuration()
    {
      int msPerSegment = 20; // 20ms per segment
      int bitsPerSegment = 0;
      int dataBitLength = 0;

      if(compressionCode == FentevexVoiceFileCompressionCode.AMR) // only calculate time is AMR encoded
      {
        // Duration is counted from the length after its first 6 bytes, so a length of 6 or less
        // gives 0 ms.
        dataBitLength = compressedDataLength - 6; // first 6 bytes are ISH overhead

        switch(compressionParam)
        {
          case (int)AMR_COMPRESSION_MODES.MR475:
            bitsPerSegment = 13;
            break;
          case (int)AMR_COMPRESSION_MODES.MR515:
            bitsPerSegment = 14;
            break;
          case (int)AMR_COMPRESSION_MODES.MR59:
            bitsPerSegment = 16;
            break;
          case (int)AMR_COMPRESSION_MODES.MR67:
            bitsPerSegment = 18;
            break;
          case (int)AMR_COMPRESSION_MODES.MR74:
            bitsPerSegment = 20;
            break;
          case (int)AMR_COMPRESSION_MODES.MR795:
            bitsPerSegment = 21;
            break;
          case (int)AMR_COMPRESSION_MODES.MR102:
            bitsPerSegment = 27;
            break;
          case (int)AMR_COMPRESSION_MODES.MR122:
            bitsPerSegment = 32;
            break;
          default:
            break;
        }
      }

      // Calculate time in ms, assumes convention of 20ms segments and byte aligned storage
      return ((dataBitLength>0)&&(bitsPerSegment>0)) ? (msPerSegment*((dataBitLength)/bitsPerSegment)) : 0;
    }
    #endregion

    #region Bellow Are Auto-Generated by Resharper

    #region IEquatable<ACPFentevexVoiceAnnouncementInfo> Members

    public bool Equals(ACPFentevexVoiceAnnouncementInfo other)
    {
      // Only the filename is compared, with case-sensitive ordinal equality. Items with different
      // data or compression but the same name count as equal.
      if (other != null && this.filename == other.filename)
      {
        return true;
      }
      else
      {
        return false;
      }

    }

    #endregion

    #endregion

    #region Implementation of INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string info)
    {
      if (null != PropertyChanged)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }
    #endregion
  }
}
