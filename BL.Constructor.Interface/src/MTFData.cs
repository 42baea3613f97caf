/*
 * Default value with visibility and tiered-out flags, returned by GetMTFData.
 */
namespace BL.Constructor.Interface
{
    public class MTFData
    {
        public string DefaultValue { get; set; }
        public bool Visibility { get; set; }
        public bool TieredOut { get; set; }
    }
}
