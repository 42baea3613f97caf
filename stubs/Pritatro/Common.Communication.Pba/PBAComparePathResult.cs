// Stand-in for the outside library Pritatro.Common.Communication.Pba: one difference that a raw compare of two PBA
// files finds (the compare itself is handed in by the program that runs the compile tests).
namespace Pritatro.Common.Communication.Pba
{
    public class PBAComparePathResult
    {
        /// <summary>Where the two files differ and how, as text.</summary>
        public string Description { get; set; }
    }
}
