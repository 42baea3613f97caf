using BL.RFHooks;

namespace BL.Compile.Definitions.RFHandler
{
    public interface IRFHandlerService
    {
        /// <summary>
        /// RFHandler using to get RepositoryManager
        /// </summary>
        RepositoryManager GetRepositoryManager();

        /// <summary>
        /// RFHandler using to get CompileManager
        /// </summary>
        CompileManager GetCompileManager();

        /// <summary>
        /// RFHandler using to get CMDBLLLogicManager
        /// </summary>
        CMDBLLLogicManager GetCMDBLLLogicManager();
    }
}
