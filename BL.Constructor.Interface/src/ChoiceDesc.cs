/*
 * Holds a value choice together with a release version string.
 */
using BL.Core.Interface;

namespace BL.Constructor.Interface
{
    public class ChoiceDesc
    {
        public ValueChoiceInfo ValueChoiceInfo { get; set; }
        public string OriginalReleaseVer { get; set; }
    }
}
