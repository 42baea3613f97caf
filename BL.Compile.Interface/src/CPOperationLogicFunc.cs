/*
 * Delegate type for logic run on an ICPDocument, with an IFixupService as sender.
 */
namespace BL.Compile.Interface
{
    public delegate void CPOperationLogicFunc(ICPDocument blDoc, IFixupService sender);
}
