/*
 * Callback type for operation logic acting on a document, given the fixup service.
 */
using BL.Core.Interface;
namespace BL.Compile.Interface {
    public delegate void BLOperationLogicFunc(IBLDocument blDoc, IFixupService sender);
}
