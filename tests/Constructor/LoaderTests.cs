using BL.Constructor.Service;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Xunit;

namespace Security.Tests.Constructor
{
    public class LoaderTests
    {
        [Fact]
        public void DefaultConfigurationStructure()
        {
            var loader = BLLoaderFactory.Instance(PACType.TELTERA);
            IBLDocument doc = loader.GenerateDefaultConfigurationStructure(ProductFamily.TELTERA, null, false);
            Assert.NotNull(doc);
        }
    }
}
