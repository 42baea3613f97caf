/*
 * Wraps a file opened for reading in a binary reader so callers can walk a RIFF-style wave file
 * chunk by chunk. A caller reads a four-character chunk name, then either skips the chunk through
 * its size field or reads its fields and raw bytes. The position can be saved and restored to
 * revisit data. Integers are read little-endian, and names are decoded as ASCII.
 */
namespace ZalraTia
{   
    /// <summary>
    /// A class used to read the data of a wave file
    /// </summary>
    public class WaveFileReader : System.IDisposable
    {
        private System.IO.BinaryReader reader;
        private bool disposed = false;

        internal WaveFileReader(string filename)
        {
            // Read sharing lets other readers open the same file meanwhile, and ASCII decoding
            // makes four chars equal four bytes.
            reader = new System.IO.BinaryReader(new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read),
                System.Text.Encoding.ASCII);
        }

        internal long GetPosition()
        {
            return reader.BaseStream.Position;
        }

        internal void SetPosition(long position)
        {
            reader.BaseStream.Seek(position, System.IO.SeekOrigin.Begin);
        }

        internal string GetChunkName()
        {
            return new string(this.reader.ReadChars(4));
        }

        /// <summary>
        /// Call this right after GetChunkName, while the stream sits on the chunk's 32-bit size
        /// field; a size of 16 moves past the 4 size bytes and then 16 data bytes, landing on the
        /// next chunk name.
        /// </summary>
        internal void AdvanceToNext()
        {
            long val = this.reader.ReadUInt32();
            this.reader.BaseStream.Seek(val, System.IO.SeekOrigin.Current);
        }

        internal int Read(byte[] rawData, int offset, int size)
        {
            return this.reader.Read(rawData, offset, size);
        }

        internal uint ReadUInt32()
        {
            return this.reader.ReadUInt32();
        }

        internal ushort ReadUInt16()
        {
            return this.reader.ReadUInt16();
        }

        internal char[] ReadChars(int count)
        {
            return this.reader.ReadChars(count);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.reader != null)
                    {
                        this.reader.Close();
                    }
                }
                this.disposed = true;
            }
        }
       
        /// <summary>
        /// Closes the streams
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor, that will call dispose if object is not already disposed
        /// </summary>
        ~WaveFileReader()
        {
            // Passes false so the reader and its stream are left to their own finalizers rather
            // than closed here.
            this.Dispose(false);
        }
    }
}
