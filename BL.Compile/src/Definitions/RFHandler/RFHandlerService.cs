/*
 * Binds one ProductFamily to three manager getters. Each call converts the family with Convert()
 * and asks the RFHandlerFactory singleton for the matching manager. This class caches nothing
 * itself.
 */
using BL.Utility;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants; 

namespace BL.Compile.Definitions.RFHandler
{
    class RFHandlerService : IRFHandlerService
    {
        /// <summary>
        /// Set once by the internal constructor, so only code in this assembly, such as
        /// RFHandlerServiceFactory, creates instances.
        /// </summary>
        ProductFamily productFamily;

        internal RFHandlerService(ProductFamily _productFamily)
        {
            productFamily = _productFamily;
        }

        public RepositoryManager GetRepositoryManager()
        {
            return RFHandlerFactory.Instance().GetRepositoryManager(productFamily.Convert());
        }

        public CompileManager GetCompileManager()
        {
            return RFHandlerFactory.Instance().GetCompileManager(productFamily.Convert());
        }

        public CMDBLLLogicManager GetCMDBLLLogicManager()
        {
            return RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert());
        }
    }
}
