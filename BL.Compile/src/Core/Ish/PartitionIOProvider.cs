namespace BL.Compile.Core.Ish
{
    using BL.Compile.Core.Ish.Loggers;
    using BL.Compile.Interface;

    /// <summary>
    /// The reader, writer and pack logger of one partition image while it is packed.
    /// </summary>
    public class PartitionIOProvider : IIOProvider
    {
        private PartitionType partitionType;
        private ByteBufferStreamReader reader;
        private ByteBufferStreamWriter writer;
        private IPartitionLogger logger;

        public PartitionIOProvider(PartitionType partitionType, ByteBufferStreamReader reader, ByteBufferStreamWriter writer, IPartitionLogger logger)
        {
            this.partitionType = partitionType;
            this.reader = reader;
            this.writer = writer;
            this.logger = logger;
        }

        public PartitionType PartitionType
        {
            get { return this.partitionType; }
        }

        public ByteBufferStreamReader Reader
        {
            get { return this.reader; }
        }

        public ByteBufferStreamWriter Writer
        {
            get { return this.writer; }
        }

        public IPartitionLogger Logger
        {
            get { return this.logger; }
        }

        /// <summary>
        /// Appends raw bytes at the writer's position (used by customised CP writers).
        /// </summary>
        public void WriteAllBytes(byte[] data)
        {
            this.writer.Write(data);
        }
    }
}
