/*
 * Selects recset resolvers for CP records, taking only attributes flagged IsCPRecordResolver. For
 * a product family, it also registers a default choice-map resolver for every feature identifier
 * from the compile settings.
 */
using BL.Compile.Definitions;
using BL.Core.Interface;
using BL.Compile.Engine;
using BL.Compile.Interface;
using BL.Compile.Interface.Converters;
using BL.Compile.Metadata;
using BL.Compile.Metadata.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Service.Callback
{
    internal class CPRecordResolverCallback : IdentifiedCallback<FindMappedBLRecsetForCPRecord, BLRecsetResolverAttribute>
    {
        public override bool IsTargetAttribute(BL.Compile.Interface.BLRecsetResolverAttribute attr)
        {
            return attr.IsCPRecordResolver;
        }

        /// <summary>
        /// Each feature's block name gets
        /// DefaultCPRecordResolver.FindMappedBLRecset_ClassifyByChoiceMap under an identifier
        /// carrying the product family and an empty CPVersion rather than a specific version.
        /// </summary>
        public override void LoadCallbackConfig(ProductFamily productFamily)
        {
            foreach (FeatureIdentifier ftrID in CompileMetadataServiceSingleton.Instance.GetCompileSettingService(productFamily).GetFeatureIdentifierList())
            {
                AddCallbackLogic(ftrID.BlockName,
                    new CallbackIdentifier()
                        {
                            ProductFamily = productFamily,
                            CPVersion = string.Empty
                        },
                        new FindMappedBLRecsetForCPRecord(DefaultCPRecordResolver.FindMappedBLRecset_ClassifyByChoiceMap) );
            }
        }

    }
}
