using System.Linq;
using BL.Constructor.Attribute;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Xunit;

namespace Security.Tests.Constraints
{
    /// <summary>
    /// The choice lists: ChoiceMapHelper reads them through the const managers that BL.RFHooks' registry names, the
    /// product line's own (TELTERA.RadioFeatures.Consts) over the shared ones (Common.RadioFeatures.Consts).
    /// </summary>
    public class ChoiceListTests
    {
        [Fact]
        public void SharedAndOwnChoiceListsAreServedByNameWithTheirCodes()
        {
            var helper = ChoiceMapHelper<int>.GetInstance("R99.00.00");

            var shared = helper.GetValueChoiceMap(PACType.TELTERA, "CommonRC_STIS_Lov");
            Assert.Equal(new[] { "NOINDICATIONDISABLE", "ALERTONLY", "DISPLAYONLY", "ALERTDISPLAY" }, shared.Select(c => c.Value.Name));
            Assert.Equal(new[] { 0, 1, 2, 3 }, shared.Select(c => c.Key));

            var own = helper.GetValueChoiceMap(PACType.TELTERA, "TELTERAWiFiEncryption_Lov");
            Assert.Equal(2, own.Single(c => c.Value.Name == "ID_TELTERAWifiEncryption_Lov_WPAWPA2PSK").Key);

            Assert.Empty(helper.GetValueChoiceMap(PACType.TELTERA, "NoSuch_Lov"));
        }
    }
}
