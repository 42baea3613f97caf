/*
 * Holds one process-wide instance, which owns a single CPLayoutService and creates one
 * CompileSettingService per PACType on demand. GetCompileSettingService converts the product
 * family to its PACType. It then returns the cached service for that PACType, or builds one from
 * the family's RF handler service, and wraps unexpected errors in a CommonException.
 */
using BL.Compile.Definitions.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Compile.Definitions.RFHandler;
using BL.Utility;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CustomException;
using BL.Compile.Metadata.Interface;

namespace BL.Compile.Metadata.Service
{
    public sealed class CompileMetadataServiceSingleton
    {
        private readonly ICPLayoutService_Internal _cpLayoutService = new CPLayoutService();

        public BL.Compile.Definitions.Interface.ICPLayoutService_Internal CPLayout { get { return _cpLayoutService; } }

        /// <summary>
        /// Keyed by PACType, not by ProductFamily, so families that convert to the same PACType
        /// share the service built for whichever of them was requested first.
        /// </summary>
        Dictionary<PACType, ICompileSettingService_Internal> _dictCmpSettingService = new Dictionary<PACType, ICompileSettingService_Internal>();
        public ICompileSettingService_Internal GetCompileSettingService(ProductFamily productFamily)
        {
            ICompileSettingService_Internal cmpSettingService = null;
            try
            {
                PACType prdtFamily = productFamily.Convert();
                if (!_dictCmpSettingService.Keys.Contains(prdtFamily))
                {
                    cmpSettingService = AddCompileSettingService(productFamily);
                }
                else
                { 
                    cmpSettingService = _dictCmpSettingService[prdtFamily]; 
                }
            }
            catch (CommonException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CommonException(CommonErrorCode.GENERAL_UNHANDLED_EXCEPTION_ERROR, ex);
            }
            return cmpSettingService;
        }

        private ICompileSettingService_Internal AddCompileSettingService(ProductFamily productFamily)
        { 
            PACType prdtFamily = productFamily.Convert();
            var rfHandlerService = RFHandlerServiceFactory.Instance.GetRFHandlerService(productFamily);
            _dictCmpSettingService[prdtFamily] = new CompileSettingService(rfHandlerService);
            return _dictCmpSettingService[prdtFamily];
        }

        /// <summary>
        /// Set by the static field initializer, so the instance exists before Instance is first
        /// read and the private construction is not repeated.
        /// </summary>
        private static CompileMetadataServiceSingleton _self = new CompileMetadataServiceSingleton();
        public static CompileMetadataServiceSingleton Instance
        {
            get { return _self; }
        }
    }
}
