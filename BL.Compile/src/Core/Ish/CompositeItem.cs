/*
 * An item of a composite type whose bytes live in a DataArea, which pairs a packed
 * ByteBufferStream with a collection of unpacked fields. The constructors differ only in where the
 * packed bytes come from. They may be a new default stream, a zero-filled array of a fixed
 * capacity, or a caller-supplied non-empty stream. Disposing the item disposes its DataArea and
 * with it that stream, including one the caller supplied.
 */
namespace BL.Compile.Core.Ish
{
    using System;
    using BL.Compile.Core.Ish.Layouts;
    
    public class CompositeItem : IshItem, IDisposable
    {
        private DataArea dataArea;
        private bool disposed;

        public CompositeItem(CompositeType ishType, int id, CompositeLayout layout) : base(ishType, id, layout)
        {
            this.dataArea = new DataArea();
        }

        ~CompositeItem()
        {
            this.Dispose(false);
        }

        public CompositeItem(CompositeType ishType, int id, int capacity, CompositeLayout layout) : base(ishType, id, layout)
        {
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException("capacity");
            }
            ByteBufferStream packedData = null;
            try
            {
                // A new byte array is zero-filled, so the packed data starts as capacity zero
                // bytes.
                packedData = new ByteBufferStream(new byte[capacity], true);
                this.dataArea = new DataArea(packedData);
                // Clearing the local hands ownership to the DataArea, so the finally block closes
                // the stream only if DataArea construction threw.
                packedData = null;
            }
            finally
            {
                if (packedData != null)
                {
                    packedData.Close();
                }
            }
        }

        public CompositeItem(CompositeType ishType, int id, ByteBufferStream stream, CompositeLayout layout) : base(ishType, id, layout)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // An empty stream is rejected, so an item built from a stream always starts with
            // packed bytes.
            if (stream.Length == 0L)
            {
                throw new ArgumentException("offset");
            }
            this.dataArea = new DataArea(stream);
        }

        public CompositeType Type {
            get { return this.IshType as CompositeType; }
        }

        public CompositeLayout Layout {
            get { return base.Layout as CompositeLayout; }
        }

        /// <summary>
        /// Counts the packed bytes only, not the unpacked fields.
        /// </summary>
        public override int Length {
            get { return (int) this.dataArea.PackedData.Length; }
        }

        public DataArea DataArea {
            get { return this.dataArea; }
        }

        /// <summary>
        /// Disposes the data area only on an explicit Dispose; the finalizer path just marks the
        /// item disposed, and repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
                if (disposing)
                {
                    this.dataArea.Dispose();
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
