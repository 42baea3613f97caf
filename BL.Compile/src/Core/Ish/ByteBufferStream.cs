using System;
using System.IO;

namespace BL.Compile.Core.Ish {
    //********************************************************************
    // Summary: 	Stream whose backing store is memory.
    //********************************************************************
    public class ByteBufferStream : Stream {
        private byte[] buffer;
        private int capacity;
        private bool expandable;
        private bool exposable;
        private bool isOpen;
        private int length;
        private int origin;
        private int position;
        private bool writable;
        private const long ByteBufferStreamMaxLength = (long) Int32.MaxValue;


        //********************************************************************
        // Summary - Create a new, expandable memory stream.
        //********************************************************************
        public ByteBufferStream() : this(0) {
        }

        //********************************************************************
        // Summary - creates a new, expandable memory stream.
        // Arguments - int capacity - specific capacity of the memory stream
        //********************************************************************
        public ByteBufferStream(int capacity) {
            if (capacity < 0)
                throw new ArgumentOutOfRangeException("capacity");

            buffer = new byte[capacity];
            this.capacity = capacity;
            expandable = true;
            writable = true;
            exposable = true;
            origin = 0;
            isOpen = true;
        }

        //********************************************************************
        // Summary - creates a new, non-expandable memory stream.
        // Arguments - byte[] buffer - characters for the stream to use.
        // Exceptions: 
        //	ArgumentNullException - if the buffer is null
        //********************************************************************
        public ByteBufferStream(byte[] buffer) : this(buffer, true) {
        }

        //********************************************************************
        // Summary - creates a new, non-expandable memory stream backed
        //			 by the given buffer with specific writable status.
        // Arguments - buffer - characters for the stream to use.
        //			   writable - specifies whether to allow writable or not
        //********************************************************************
        public ByteBufferStream(byte[] buffer, bool writable) {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            this.buffer = buffer;
            length = buffer.Length;
            capacity = buffer.Length;
            expandable = false;
            this.writable = writable;
            exposable = false;
            origin = 0;
            isOpen = true;
        }

        //********************************************************************
        // Summary - creates a new, non-expandable memory stream backed
        //			 by a subarray of the given buffer.
        // Arguments - buffer - array of unsigned bytes
        //			   index - index into buffer at which the stream begins
        //			   count - length of the stream
        // Exceptions:
        //		ArgumentNullException - if the buffer is null
        //		ArgumentOutOfRangeException - 
        //			-if the index or count are less than zero.
        //			-if buffer length - index is less than count
        //********************************************************************
        public ByteBufferStream(byte[] buffer, int index, int count)
            : this(buffer, index, count, true, false) {
        }

        //********************************************************************
        // Summary - creates a new, non-expandable mmory stream backed by
        //           the given buffer with specifc writable status.
        // Arguments - buffer   - array of unsigned bytes
        //			   index    - index into buffer at which the stream begins
        //			   count    - length of the stream
        //			   writable - specifies whether to allow writable or not
        // Exceptions:
        //		ArgumentNullException - if the buffer is null
        //		ArgumentOutOfRangeException - 
        //			-if the index or count are less than zero.
        //			-if buffer length - index is less than count
        //********************************************************************
        public ByteBufferStream(byte[] buffer, int index, int count, bool writable)
            : this(buffer, index, count, writable, false) {
        }

        //********************************************************************
        // Summary - Same as the other constructor, but with the ability to
        //			 create a stream backend by the buffer that has its byte[] 
        //			 buffer exposed via GetBuffer()
        // Arguments - buffer    - array of unsigned bytes
        //			   index     - index into buffer at which the stream begins
        //			   count     - length of the stream
        //			   writable  - specifies whether to allow writable or not
        //			   exposable - specifies whether to allow exposure of buffer
        // Exceptions:
        //		ArgumentNullException - if the buffer is null
        //		ArgumentOutOfRangeException - 
        //			-if the index or count are less than zero.
        //			-if buffer length - index is less than count
        // ********************************************************************
        public ByteBufferStream(byte[] buffer, int index, int count, bool writable, bool exposable) {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            if (index < 0)
                throw new ArgumentOutOfRangeException("index");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count");

            if (buffer.Length - index < count)
                throw new ArgumentException("Invalid Offset Length");

            this.buffer = buffer;
            this.origin = this.position = index;
            this.length = this.capacity = index + count;
            this.writable = writable;
            this.exposable = exposable;
            this.expandable = false;
            this.isOpen = true;
        }

        //********************************************************************
        // Summary - Releases all resources utilized by the stream besides the
        //			 stream object itself.
        // Arguments - bool disposing - If disposing is true, the method has
        //				been called directly or indirectly by a user's code. 
        //				Managed and unmanaged resources can be disposed.
        //********************************************************************
        protected override void Dispose(bool disposing) {
            try {
                // Explicitly set our flag state to indicate that the stream
                // is closed
                if (disposing) {
                    isOpen = false;
                    writable = false;
                    expandable = false;
                }
            }
            finally {
                // Pass on to the parent stream to dispose itself as well.
                base.Dispose(disposing);
            }
        }

        //********************************************************************
        // Summary	: Gets a flag of whether the current stream can read or not.
        //********************************************************************	
        public override bool CanRead {
            get { return isOpen; }
        }

        //********************************************************************
        // Summary	: Gets a flag of whether the current stream can seek or not.
        //********************************************************************	
        public override bool CanSeek {
            get { return isOpen; }
        }

        //********************************************************************
        // Summary	: Gets a flag of whether the current stream can write or not.
        //********************************************************************	
        public override bool CanWrite {
            get { return writable; }
        }

        //********************************************************************
        // Summary - Gets and sets the capacity of this memory stream.
        // Excptions: 
        //	InvalidOperationException - 
        //			If the assoated stream does not have a valid stream handle
        //	ArgumentOutOfRangeException - New capacity set is invalid
        //********************************************************************
        public virtual int Capacity {
            get {
                if (!isOpen)
                    throw new InvalidOperationException("Stream is closed");
                return capacity - origin;
            }

            set {
                if (!isOpen)
                    throw new IOException("Stream is closed");

                if (value != capacity) {
                    if (!expandable)
                        throw new IOException("Memory stream not expandable");

                    if (value < length) //new cap is less than length
                        throw new ArgumentOutOfRangeException("value");

                    if (value > 0) {
                        var tmpBuffer = new byte[value];
                        if (length > 0)
                            Buffer.BlockCopy(buffer, 0, tmpBuffer, 0, length);
                        buffer = tmpBuffer;
                    }
                    else
                        buffer = null;
                    capacity = value;
                }
            }
        }

        //********************************************************************
        // Summary	: Gets the length of the current stream
        // Exxceptions:
        //	InvalidOperationException - If the stream is closed
        //********************************************************************	
        public override long Length {
            get {
                if (!isOpen)
                    throw new InvalidOperationException("Stream is closed");
                return length - origin;
            }
        }

        //********************************************************************
        // Summary	: Gets the last known position of the current stream.
        // Exceptions: 
        //	InvalidOperationException - If the stream is closed
        //********************************************************************	
        public override long Position {
            get {
                if (!isOpen)
                    throw new InvalidOperationException("Stream is closed");
                return position - origin;
            }

            set {
                if (!isOpen)
                    throw new IOException("Stream is closed");

                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                if (value > ByteBufferStreamMaxLength)
                    throw new ArgumentOutOfRangeException("value");

                position = origin + (int) value;
            }
        }

        //********************************************************************
        // Summary - Clears all buffers for this stream and causes any buffered
        //			 data to be written to the underlying device.
        //********************************************************************
        public override void Flush() {
        }

        //********************************************************************
        // Summary	: Ensures that the capacity of the stream is at least supplied value.
        // Argument: 
        //	- value: the minimum capacity of the stream.
        // Return: 
        //	- success: this value is true if the stream is expanded successfully; false otherwise, which means that no expansion is required.
        //********************************************************************
        private bool EnsureCapacity(int value) {
            // Check for overflow
            if (value < 0)
                throw new IOException("Stream Too Long");

            if (value > capacity) {
                int newCapacity = value;
                if (newCapacity < 256)
                    newCapacity = 256;
                if (newCapacity < capacity*2)
                    newCapacity = capacity*2;
                this.Capacity = newCapacity;
                return true;
            }
            return false;
        }

        //********************************************************************
        // Summary - Returns the array of unsigned bytes from which this 
        //			 stream was created.  Any buffer changes in this stream  
        //			 will be reflected back in the created stream and vice versa.
        // Exceptions:
        //		UnauthorizedAccessException - if access to stream's buffer is
        //			not authorized
        //********************************************************************
        public virtual byte[] GetBuffer() {
            if (!exposable)
                throw new UnauthorizedAccessException("Unauthorized access to steam buffer");
            return buffer;
        }

        //********************************************************************
        // Summary - Directly read (or skip if buffer not specified) given count
        //           number of bytes in a single read operation directly from
        //           the stream and return actual byte count in stream that 
        //           was read.
        // Arguments:
        //		count		number of bytes actually read
        //********************************************************************
        internal int InternalEmulateRead(int count) {
            if (!isOpen)
                throw new IOException("Stream is closed");

            int n = length - position;
            if (n > count)
                n = count;

            if (n < 0)
                n = 0;

            position += n;
            return n;
        }

        //********************************************************************
        // Summary - Directly obtains underlying raw buffer and returns it to 
        //           the reader.
        // Arguments : 
        //		byte[]	return buffer
        //********************************************************************
        internal byte[] InternalGetBuffer() {
            return buffer;
        }

        //********************************************************************
        // Summary - Directly obtains origin and returns it to 
        //           the reader.
        // Arguments : 
        //		origin	return origin
        //********************************************************************
        internal void InternalGetOrigin(out int origin) {
            if (!isOpen)
                throw new IOException("Stream is closed");

            origin = this.origin;
        }

        //********************************************************************
        // Summary - Directly obtains origin and length and returns it to 
        //           the reader.
        // Arguments : 
        //		origin	return origin
        //		length	return length
        //********************************************************************
        internal void InternalGetOriginAndLength(out int origin, out int length) {
            if (!isOpen)
                throw new IOException("Stream is closed");

            origin = this.origin;
            length = this.length;
        }

        //***********************************************************************
        // Summary - Directly obtains current underlying seek position in steam
        //           and returns it to the reader.
        // Arguments : 
        //		int	current underlying position in stream
        //***********************************************************************
        internal int InternalGetPosition() {
            if (!isOpen) throw new IOException("Stream is closed");

            return position;
        }

        //********************************************************************
        // Summary		: Directly reads 4 bytes from the stream 
        //				  and return an unsigned int generted by those bytes.
        //********************************************************************
        internal int InternalReadInt32() {
            if (!isOpen)
                throw new IOException("Stream is closed");
            int pos;
            if ((pos = (position += 4)) > length) {
                position = length;
                throw new IOException("End of stream was reached");
            }

            return (buffer[pos - 4] | buffer[pos - 3] << 8 | buffer[pos - 2] << 16 | buffer[pos - 1] << 24);
        }

        //********************************************************************
        // Summary		: Directly reads 4 bytes from the stream 
        //				  and return an unsigned int generted by those bytes.
        //********************************************************************
        internal uint InternalReadUInt32() {
            if (!isOpen)
                throw new IOException("Stream is closed");
            int pos;
            if ((pos = (position += 4)) > length) {
                position = length;
                throw new IOException("End of stream was reached");
            }

            return (uint) (buffer[pos - 4] | buffer[pos - 3] << 8 | buffer[pos - 2] << 16 | buffer[pos - 1] << 24);
        }

        //********************************************************************
        // Summary		: Directly reads 2 bytes from the stream 
        //				  and return an unsigned int generted by those bytes.
        //********************************************************************
        internal int InternalReadInt16() {
            if (!isOpen)
                throw new IOException("Stream is closed");
            int pos;
            if ((pos = (position += 2)) > length) {
                position = length;
                throw new IOException("End of stream was reached");
            }
            return (short) (buffer[pos - 2] | buffer[pos - 1] << 8);
        }

        //********************************************************************
        // Summary		: Directly reads 2 bytes from the stream 
        //				  and return an unsigned int generted by those bytes.
        //********************************************************************
        internal ushort InternalReadUInt16() {
            if (!isOpen)
                throw new IOException("Stream is closed");
            int pos;
            if ((pos = (position += 2)) > length) {
                position = length;
                throw new IOException("End of stream was reached");
            }

            return (ushort) (buffer[pos - 2] | buffer[pos - 1] << 8);
        }

        //********************************************************************
        // Summary	: Reads count elements.
        // Arugments:
        //	- buffer: byte array where elements will be stored.
        //	- offset: offset in byte array.
        //	- count: number of elements to be read.
        // Return: 
        //	- success: this value is number of elements read.
        // Exceptions:
        //	IOException - If the stream is closed
        //	ArgumentNullException - If buffer passed in is null		
        //	ArgumentOutOfRangeException - "Invalid access": Parameters offset and count are invalid
        //********************************************************************	
        public override int Read(byte[] buffer, int offset, int count) {
            if (!isOpen)
                throw new IOException("Stream is closed");
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count");

            if (buffer.Length - offset < count)
                throw new ArgumentException("Invalid offset length");

            int bytesRead = length - position;
            if (bytesRead > count)
                bytesRead = count;

            if (bytesRead <= 0)
                return 0;

            if (bytesRead <= 8) // to avoid method call overhead
            {
                int read_index = bytesRead;
                while (--read_index >= 0)
                    buffer[offset + read_index] = this.buffer[position + read_index];
            }
            else
                Buffer.BlockCopy(this.buffer, position, buffer, offset, bytesRead);

            position += bytesRead;
            return bytesRead;
        }

        //********************************************************************
        // Summary	: Reads a byte or returns -1 if end of stream is reached.
        // Exceptions:
        //	IOException - If the stream is closed
        //********************************************************************	
        public override int ReadByte() {
            if (!isOpen)
                throw new IOException("Stream is closed");

            if (position >= length)
                return -1;

            return buffer[position++];
        }

        //********************************************************************
        // Summary	: Seeks to a position in the stream.
        // Arugments:
        //	- offset: Value to set the stream position to.
        //	- loc: Value to set the stream position to.
        // Return:
        //	- position: The new stream position
        // Exceptions: 
        //	IOException - If the stream is closed
        //	ArgumentOutOfRangeException - The offset cannot be greater than ByteBufferStreamMaxLength.
        //	ArgumentException - Invalid location or not acceptable location for seek.
        //********************************************************************	
        public override long Seek(long offset, SeekOrigin loc) {
            if (!isOpen)
                throw new IOException("Stream is closed");

            if (offset > ByteBufferStreamMaxLength)
                throw new ArgumentOutOfRangeException("offset");

            switch (loc) {
                case SeekOrigin.Begin:
                    if (offset < 0)
                        throw new IOException("Seek before begin");

                    position = origin + (int) offset;
                    break;
                case SeekOrigin.Current:
                    if (offset + position < origin)
                        throw new IOException("Seek before begin");

                    position += (int) offset;
                    break;
                case SeekOrigin.End:
                    if (length + offset < origin)
                        throw new IOException("Seek before begin");

                    position = length + (int) offset;
                    break;
                default:
                    throw new ArgumentException("loc");
            }
            return position - origin;
        }

        //********************************************************************
        // Summary	: Sets the length of the current stream.
        // Arugments:
        //	- value: the new length of the stream.
        // Exceptions: 
        //	IOException - If the stream is not writable or if the stream is too long
        //	ArgumentOutOfRangeException - The value cannot be smaller than 0 or greater than ByteBufferStreamMaxLength.
        //********************************************************************	
        public override void SetLength(long value) {
            if (!writable)
                throw new IOException("Write not supported");

            if (value > ByteBufferStreamMaxLength)
                throw new ArgumentOutOfRangeException("value");

            if (value < 0 || value > (ByteBufferStreamMaxLength - origin))
                throw new ArgumentOutOfRangeException("value");

            int newLength = origin + (int) value;

            bool allocatedNewArray = EnsureCapacity(newLength);
            if (!allocatedNewArray && newLength > length)
                Array.Clear(buffer, length, newLength - length);
            length = newLength;

            if (position > newLength)
                position = newLength;
        }

        //********************************************************************
        // Summary	: Converts the stream contents to a byte array. 
        //********************************************************************	
        public virtual byte[] ToArray() {
            var copy = new byte[length - origin];
            Buffer.BlockCopy(buffer, origin, copy, 0, length - origin);
            return copy;
        }

        //********************************************************************
        // Summary	: Writes count elements. 
        // Arguments:
        //	- buffer: byte array a where to write elements.
        //	- offset: offset in byte array.
        //	- count: number of elements to be write.
        // Exceptions: 
        //	IOException - If the stream is not writable or if the stream is too long
        //	ArgumentNullException - If buffer passed in is null		
        //	ArgumentOutOfRangeException - "Invalid access": Parameters offset and count are invalid
        //********************************************************************	
        public override void Write(byte[] buffer, int offset, int count) {
            if (!isOpen)
                throw new IOException("Stream is closed");
            if (!writable)
                throw new IOException("Write not supported");
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count");

            if (buffer.Length - offset < count)
                throw new ArgumentException("Invalid offset length");

            int state = position + count;
            // Check for overflow
            if (state < 0)
                throw new IOException("Stream too long");

            // posiistion is requiring the stream to grow more than its length ;
            // as a result, fill it with filler
            if (state > length) {
                bool fillWithFiller = (position > length);
                // Check if it needs to allocate more memory
                if (state > capacity) {
                    if (EnsureCapacity(state)) {
                        // buffer has been clean up during capacity ensure process
                        fillWithFiller = false;
                    }
                }

                if (fillWithFiller)
                    Array.Clear(this.buffer, length, state - length);

                length = state;
            }

            if (count <= 8) // to avoid method call overhead
            {
                int write_index = count;
                while (--write_index >= 0)
                    this.buffer[position + write_index] = buffer[offset + write_index];
            }
            else
                Buffer.BlockCopy(buffer, offset, this.buffer, position, count);

            position = state;
        }

        //********************************************************************
        // Summary	: Writes a byte to the current position of the stream. 
        // Arguments:
        //	- value:
        // Exceptions:
        //	IOException - If the stream is closed
        //	IOException - If the stream is not writable
        //********************************************************************	
        public override void WriteByte(byte value) {
            if (!isOpen)
                throw new IOException("Stream is closed");
            if (!writable)
                throw new IOException("Write not supported");

            if (position >= length) {
                int newLength = position + 1;
                bool fillWithFiller = (position > length);
                if (newLength >= capacity) {
                    if (EnsureCapacity(newLength)) {
                        // buffer has been clean up during capacity ensure process
                        fillWithFiller = false;
                    }
                }

                if (fillWithFiller)
                    Array.Clear(buffer, length, position - length);
                length = newLength;
            }
            buffer[position++] = value;
        }

        //********************************************************************
        // Summary	: Writes stream to another stream.
        // Arguments:
        //	- stream: Where to write stream.
        // Exceptions: 
        //	IOException - If the stream is closed
        //	ArgumentNullException - "stream": Stream cannot be null.
        //********************************************************************	
        public virtual void WriteTo(Stream stream) {
            if (!isOpen)
                throw new IOException("Stream is closed");

            if (stream == null)
                throw new ArgumentNullException("stream");

            stream.Write(buffer, origin, length - origin);
        }
    }
}
