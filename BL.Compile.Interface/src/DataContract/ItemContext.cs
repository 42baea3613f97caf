namespace BL.Compile.Interface.DataContract
{
    /// <summary>
    /// Context for a Block Item being Written or Unwritten
    /// </summary>
    public class ItemContext
    {
        /// <summary>
        /// Provider for this one item; CPWriterContext holds one provider per partition type.
        /// </summary>
        public IIOProvider IOProvider { get; set; }
    }
}
