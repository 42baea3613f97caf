using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Operation.Test.IgnoreList
{
    /// <summary>
    /// A field that a compile round trip may change: its path ("BLOCK[record]/FIELD", or the field name alone)
    /// and the families it holds for (None: every family).
    /// </summary>
    public class IgnoreField
    {
        public string Path { get; set; }

        public ProductFamily ProductFamily { get; set; }

        public bool AppliesTo(ProductFamily productFamily)
        {
            return ProductFamily == ProductFamily.None || (ProductFamily & productFamily) != 0;
        }
    }
}
