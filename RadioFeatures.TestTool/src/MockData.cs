using System.Collections.Generic;
using System.Linq;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RMCBLL;
using RMCBLL.Interfaces;

namespace RadioFeatures.TestTool
{
    /// <summary>
    /// Radios for the tests: an MVO choice made of the first version, product identifier and model number that the
    /// MVO catalogue offers for a family, and the default radio and codeplug rows of that choice.
    /// </summary>
    public static class MockData
    {
        #region public method
        /// <summary>
        /// The first MVO that the catalogue offers for the family, with no options.
        /// </summary>
        public static SelectMVOArguments MockASelectMVOArgument(ProductFamily productFamily)
        {
            IFeatureOperations features = RMCBLLFactory.Get_FeatureOperations_SingleInstance();
            RegionName region = default(RegionName);
            BLVersion version = features.GetSupportedVersions(productFamily).FirstOrDefault();
            string productIdentifier = features.GetProductIdentifierList(productFamily, version, region).FirstOrDefault();
            string modelNumber = features.GetModelNumberList(productFamily, version, productIdentifier, region).FirstOrDefault();
            return new SelectMVOArguments
            {
                CurrentProductFamily = productFamily,
                ProductIdentifier = productIdentifier,
                ModelNumber = modelNumber,
                Version = version == null ? null : version.ToString(),
                Options = new List<string>()
            };
        }

        /// <summary>
        /// The default radio and codeplug rows of the family's mock MVO, or of the given model number.
        /// </summary>
        public static KeyValuePair<Radio, Codeplug> GetMockEMRadioCodeplug(ProductFamily productFamily, string modelNumber)
        {
            SelectMVOArguments arguments = MockASelectMVOArgument(productFamily);
            if (modelNumber != null)
            {
                arguments.ModelNumber = modelNumber;
            }
            return BLOperationsForTest_Factory.SingleInstance.GenerateDefaultEMRadioByMVO(arguments, productFamily);
        }
        #endregion
    }
}
