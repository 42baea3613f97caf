/*
 * Wraps a newly created file in a binary writer that emits wave data as little-endian integers,
 * ASCII chunk names and raw sample bytes. GetPosition and SetPosition let a caller jump back to an
 * earlier offset and overwrite a value written before. Dispose closes the writer and its stream.
 */
namespace ZalraTia
{
    /// <summary>
    /// A class used to write the data to a wave file
    /// </summary>
    internal class WaveFileWriter : System.IDisposable
    {
        private System.IO.BinaryWriter writer;
        private bool disposed = false;

        internal WaveFileWriter(string filename)
        {
            // Create truncates an existing file to empty, and FileShare.None keeps other handles
            // from opening it until disposal.
            writer = new System.IO.BinaryWriter(new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None),
                System.Text.Encoding.ASCII);
        }

        internal long GetPosition()
        {
            return this.writer.BaseStream.Position;
        }

        internal void SetPosition(long position)
        {
            this.writer.BaseStream.Seek(position, System.IO.SeekOrigin.Begin);
        }

        internal void Write(byte[] rawData, int offset, int size)
        {
            this.writer.Write(rawData, offset, size);
        }

        internal void WriteUInt32(uint toWrite)
        {
            this.writer.Write(toWrite);
        }

        internal void WriteUInt16(ushort toWrite)
        {
            this.writer.Write(toWrite);
        }

        internal void WriteChars(char[] chars)
        {
            this.writer.Write(chars);
        }

        /// <summary>
        /// With ASCII encoding each char becomes one byte, so a four-letter chunk name writes four
        /// bytes.
        /// </summary>
        internal void WriteString(string chars)
        {
            this.writer.Write(chars.ToCharArray());
        }

        internal void Flush()
        {
            this.writer.Flush();
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.writer != null)
                    {
                        this.writer.Close();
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
        ~WaveFileWriter()
        {
            // Passes false so the writer and its stream are not closed from the finalizer.
            this.Dispose(false);
        }
    }
}
