using Pritatro.Common.Communication.Pba;
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    /// <summary>
    /// Export outcome as a PBA, with the invalid-field flag and the BL document.
    /// </summary>
    public class ResultOfExportPBA
    {
        public PbaObject PbaObject { get; set; }

        //flag tag to indicate whether to delete original radio object
        public bool HasInvalidFields { get; set; }

        public IBLDocument BLDocument { get; set; }
    }
}
