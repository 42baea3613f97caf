using System.Linq;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using RMCBLL;
using Xunit;

namespace Security.Tests.BLOperations
{
    /// <summary>
    /// What the test tool's MVO selection offers for TELTERA: the versions, product identifiers and models of the
    /// feature operations, and the options of a model from the test facade.
    /// </summary>
    public class MVOListTests
    {
        [Fact]
        public void FeatureOperationsListTheVersionsModelsAndOptionsOfTheMetadata()
        {
            var features = RMCBLLFactory.Get_FeatureOperations_SingleInstance();

            var versions = features.GetSupportedVersions(ProductFamily.TELTERA);
            Assert.Equal(new[] { "R01.00.00", "R02.00.00" }, versions.Select(v => v.ToString()).OrderBy(v => v));

            BLVersion latest = versions.Max();
            var productIds = features.GetProductIdentifierList(ProductFamily.TELTERA, latest, default(RegionName));
            var models = features.GetModelNumberList(ProductFamily.TELTERA, latest, productIds.FirstOrDefault(), default(RegionName));
            Assert.Contains("HK2062A", models);

            var options = ((IConstructorTest)BLOperationsForTest_Factory.SingleInstance).GetAvailableOptions(ProductFamily.TELTERA, latest, "HK2062A", default(RegionName));
            Assert.NotEmpty(options);
        }
    }
}
