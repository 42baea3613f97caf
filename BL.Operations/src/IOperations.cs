using BL.Operations.Interfaces;

namespace BL.Operations
{
    /// <summary>
    /// What OperationFactory hands out: the editing, constructing, saving and sync operations on BL documents
    /// </summary>
    public interface IOperations : IEditor, IConstructorOperations, ISaveOperaton, ISyncData
    {
    }
}
