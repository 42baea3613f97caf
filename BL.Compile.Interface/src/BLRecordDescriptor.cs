/*
 * Bundles a record set with its path string and an integer index.
 */
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    public class BLRecordDescriptor
    {
        public IRecSet Recset { get; set; }

        public string RecsetPath { get; set; }
        public int Index { get; set; }
    }
}
