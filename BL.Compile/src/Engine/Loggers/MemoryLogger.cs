/*
 * Implements IPartitionLogger as a sink that records nothing: every member body is empty, so code
 * handed this logger runs its logging calls without producing output or keeping state. WriteState
 * reports Closed whatever calls came before.
 */
namespace BL.Compile.Engine.Loggers
{
    using BL.Compile.Core.Ish.Loggers;
    using BL.Compile.Core.Ish.Layouts;

    class MemoryLogger :IPartitionLogger 
    {
        #region IPartitionLogger Members

        /// <summary>
        /// Holds nothing to release, so calling it any number of times, or never, makes no
        /// difference.
        /// </summary>
        public void Close()
        {
            
        }

        /// <summary>
        /// Like every other Write field member here, it ignores name, offset, value and bit
        /// details, so no argument is checked.
        /// </summary>
        public void WriteBooleanField(string name, long offset, bool value, int bit, byte mask)
        {
            
        }
        public void WriteByteArrayField(string name, long offset, byte[] array)
        {
           
        }
        public void WriteCharField(string name, long offset, string encoding, char value, byte data, bool upperNibble)
        {
            
        }
        public void WriteCharField(string name, long offset, string encoding, char value, byte[] data, int index, int count)
        {
           
        }
        public void WriteEndArea()
        {
           
        }
        public void WriteEndHeader()
        {
           
        }
        public void WriteEndItem()
        {
            
        }
        public void WriteEndItemData()
        {
           
        }
        public void WriteEndListEntry()
        {
           
        }
        public void WriteEndPartition()
        {
           
        }
        public void WriteEndStructure()
        {
           
        }
        public void WriteIntegerField(string name, long offset, object value)
        {
           
        }
        public void WriteIntegerField(string name, long offset, object value, int bitOffset, int bits, object mask)
        {
           
        }
        public void WriteIPAddressField(string name, long offset, string addressType, byte[] data, int index, int count)
        {
           
        }
        public void WriteItemReferenceField(string name, long offset, object type, object id)
        {
           
        }
        /// <summary>
        /// Padding is discarded as well; neither the size nor the pad byte is checked.
        /// </summary>
        public void WritePaddingField(long offset, int size, byte padByte)
        {
           
        }
        /// <summary>
        /// Start and end markers keep no nesting count, so unbalanced start and end calls go
        /// unnoticed here.
        /// </summary>
        public void WriteStartArea(string name, long offset)
        {
           
        }
        public void WriteStartHeader(long offset, int size)
        {
          
        }
        public void WriteStartItem(string name, long offset, int size)
        {
           
        }
        public void WriteStartItemData(long offset, int size)
        {
            
        }
        public void WriteStartListEntry(long offset)
        {
           
        }
        public void WriteStartPartition(string name, long offset, int id)
        {
           
        }
        public void WriteStartStructure(string name, long offset, int size, string type)
        {
          
        }

        /// <summary>
        /// Always Closed, regardless of which Write members have been called.
        /// </summary>
        public WriteState WriteState
        {
            get { return WriteState.Closed; }
        }
        /// <summary>
        /// Both string overloads drop the value along with its size, encoding and terminator, so a
        /// string longer than size raises no error here.
        /// </summary>
        public void WriteStringField(string name, long offset, int size, string encoding, char terminator, string value)
        {
           
        }
        public void WriteStringField(string name, long offset, int size, string encoding, string value)
        {
          
        }

        #endregion
    }
}
