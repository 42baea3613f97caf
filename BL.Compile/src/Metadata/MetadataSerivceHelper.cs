/*
 * Maps a product family to the family whose CP layout it uses, taking the name from the compile
 * manager of that family's RF handler service.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Compile.Definitions.RFHandler;

namespace BL.Compile.Metadata
{
    class MetadataSerivceHelper
    {
        internal static ProductFamily GetMappedCPProductFamilyByBLProductFamily( ProductFamily prdtFmly )
        {
            ProductFamily mappedPrdtFmly;
            string mappedCpPrdtFmlyStr =RFHandlerServiceFactory.Instance.GetRFHandlerService(prdtFmly).GetCompileManager().GetMappedCPLayoutByProductFamily(prdtFmly);
            // Parsing ignores case and also accepts a numeric string; any other text throws, and
            // the message carries the name that failed.
            if ( ! System.Enum.TryParse<ProductFamily>( mappedCpPrdtFmlyStr, true, out mappedPrdtFmly ) )
                throw new System.Exception( "incorrect product family definition in compile: " + mappedCpPrdtFmlyStr );

            return mappedPrdtFmly;
        }
    }
}
