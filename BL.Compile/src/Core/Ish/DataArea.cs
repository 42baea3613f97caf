/*
 * Pairs an item's packed byte stream with its collection of unpacked fields. A new empty stream is
 * either created or adopted from the caller. Either way, disposing the DataArea disposes that
 * stream, and PackedData then returns null.
 */
namespace BL.Compile.Core.Ish
{
    using System;
    using BL.Compile.Core.Ish.Collections;
    
    public class DataArea : IDisposable
    {
        private ByteBufferStream packedData;
        private FieldCollection unpackedData;
        private bool disposed;

        public DataArea()
        {
            this.packedData = new ByteBufferStream();
            this.unpackedData = new FieldCollection();
        }

        public DataArea(ByteBufferStream packedData)
        {
            if (packedData == null)
            {
                throw new ArgumentNullException("packedData");
            }
            this.packedData = packedData;
            this.unpackedData = new FieldCollection();
        }

        ~DataArea()
        {
            this.Dispose(false);
        }

        public ByteBufferStream PackedData {
            get { return this.packedData; }
        }

        /// <summary>
        /// Only an explicit Dispose releases the stream. The public Dispose sets the disposed flag
        /// after this call, so a second Dispose does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.packedData.Dispose();
                    this.packedData = null;
                }
            }
        }

        public FieldCollection UnpackedData {
            get { return this.unpackedData; }
        }

        public void Dispose()
        {
            this.Dispose(true);
            this.disposed = true;
            GC.SuppressFinalize((object) this);
        }
    }
}
