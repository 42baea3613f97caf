namespace BL.Compile.Interface
{
    /// <summary>
    /// Describes a validation target by name and block type, with a bit offset and length plus a
    /// last offset.
    /// </summary>
    public class ValidationInformation
    {
        public string Name { set; get; }
        public int BlockType { set; get; }
        public bool BypassMissing { set; get; }
        public bool isField { set; get; }
        public uint OffsetInBits { set; get; }
        public uint LengthInBits { set; get; }
        public uint LastOffsetInBits { get; set; }
    }
}
