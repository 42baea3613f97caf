using System;
using System.Linq;
using BL.Constructor.Interface;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Security.Tests.Constructor;
using Xunit;
using Record = Pritatro.CommonCPS.Server.EntityModel.Record;

namespace Security.Tests.Constraints
{
    /// <summary>
    /// The shared trunking rules (Common.RadioFeatures.Constraints) on the Common Type II sets of a configuration the
    /// TELTERA loader opens: one rule a feature group, through the document's own validation.
    /// </summary>
    public class CommonRuleTests : IDisposable
    {
        private readonly IBLLoader loader = BLLoaderFactory.Instance(PACType.TELTERA);

        public void Dispose()
        {
            DocumentFactorySingleTon.Factory.DisposeAllDocument();
        }

        /// <summary>
        /// A set of one record of the given fields (field name, value, ...), which holds the given sets.
        /// </summary>
        private static DBNode Set(string set, string[] fields, params DBNode[] sets)
        {
            DBNode recSet = TELTERARuleTests.Single(set, fields);
            foreach (DBNode child in sets)
            {
                recSet.ChildNodesList[0].AddChild(child);
            }

            return recSet;
        }

        private IBLDocument Open(params DBNode[] topSets)
        {
            IBLDocument doc = loader.OpenBLDocument(TELTERARuleTests.Stored(topSets), ProductFamily.TELTERA, DocMode.Full, StoredConfiguration.Mvo("HK2062A", "WIFIPSK"));
            DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
            return doc;
        }

        /// <summary>
        /// The set opened for editing, with the sets it depends on loaded beside it (cross-set rules run there).
        /// </summary>
        private static IBLDocument OpenSet(DBNode set, params DBNode[] dependSets)
        {
            IBLDocument doc = BL.Operations.OperationFactory.Instance.OpenConfigurationSet(set, PACType.TELTERA);
            foreach (DBNode dependSet in dependSets)
            {
                BL.Operations.OperationFactory.Instance.LoadDepSetUponSetMode(doc, dependSet);
            }

            return doc;
        }

        private static IRecord Top(IBLDocument doc, string set)
        {
            return doc.Root.GetRecSetOfTopLevel(set)[0];
        }

        private static IRecord Item(IBLDocument doc, string top, string set)
        {
            return ((IRecSet)((INode)Top(doc, top)).GetChild(set))[0];
        }

        private static string[] Invalid(IBLDocument doc)
        {
            doc.ValidateAllNodes();
            return doc.GetInvalidNodeList().Select(n => n.Name + ":" + n.InvalidError.MsgCode).ToArray();
        }

        private const string Fne = "CommonTypeIIFixedNetworkEquipment";

        private static DBNode FneSet(string systemId, params DBNode[] sets)
        {
            return FneSet(systemId, "ID_P_700800MHZ", sets);
        }

        private static DBNode FneSet(string systemId, string band, params DBNode[] sets)
        {
            return Set(Fne, new[] { "TrkSysGeneralSystemID_A9239", systemId, "TrkSysGeneralTypeIIFrequencyBand_A12491", band }, sets);
        }

        [Fact]
        public void AnFneSystemIdLiesInItsRange()
        {
            IBLDocument doc = Open(FneSet("0"));

            Assert.Equal(new[] { "TrkSysGeneralSystemID_A9239:" + CPSErrorCodes.SystemID_Shared_OutOfRange }, Invalid(doc));

            LoaderTests.Field(Top(doc, Fne), "TrkSysGeneralSystemID_A9239").SetFieldValue("100");
            Assert.Empty(Invalid(doc));
        }

        /// <summary>
        /// A talkgroup ID of a 700/800 MHz system leaves out 508..511 (the rule reads the band of its own equipment).
        /// </summary>
        [Fact]
        public void AnFneTalkgroupIdLeavesOutTheReservedIdsAt700And800MHz()
        {
            IBLDocument doc = Open(FneSet("100", Set("CommonTypeIIFNETalkgroup", new[] { "TrkPerTalkgroupTalkgroup_A9274", "509" })));

            Assert.Equal(new[] { "TrkPerTalkgroupTalkgroup_A9274:" + CPSErrorCodes.TRK_PERTG_ERROR700_900 }, Invalid(doc));

            LoaderTests.Field(Item(doc, Fne, "CommonTypeIIFNETalkgroup"), "TrkPerTalkgroupTalkgroup_A9274").SetFieldValue("512");
            Assert.Empty(Invalid(doc));
        }

        [Fact]
        public void AStatusAliasNumberLiesInItsRange()
        {
            IBLDocument doc = Open(FneSet("100", Set("CommonTypeIIFNEStatusAlias", new[] { "TrkSysStatusAliasStatusAliasNumber_A9190", "9" })));

            Assert.Equal(new[] { "TrkSysStatusAliasStatusAliasNumber_A9190:" + CPSErrorCodes.TRK_PERTG_STATUS_ALIAS_NUMBER }, Invalid(doc));

            LoaderTests.Field(Item(doc, Fne, "CommonTypeIIFNEStatusAlias"), "TrkSysStatusAliasStatusAliasNumber_A9190").SetFieldValue("8");
            Assert.Empty(Invalid(doc));
        }

        /// <summary>
        /// The first row of a VHF/UHF system's OBT channel assignment receives.
        /// </summary>
        [Fact]
        public void TheFirstObtRowIsEnabled()
        {
            IBLDocument doc = Open(FneSet("100", "ID_VHF", Set("CommonTypeIIFNEOBTChanAssign", new[] { "TrkSysOBTChannelAssignmentListRxEnable_A9001", "false" })));

            Assert.Equal(new[] { "TrkSysOBTChannelAssignmentListRxEnable_A9001:" + CPSErrorCodes.RxEnableOnFirstRowMustBeEnabled_600600501 }, Invalid(doc));

            LoaderTests.Field(Item(doc, Fne, "CommonTypeIIFNEOBTChanAssign"), "TrkSysOBTChannelAssignmentListRxEnable_A9001").SetFieldValue("true");
            Assert.Empty(Invalid(doc));
        }

        [Fact]
        public void APreferredSiteIdLiesInItsRange()
        {
            IBLDocument doc = Open(Set("CommonTypeIITrkPreferredSite", new[] { "TrkPerPreferredSitesSiteID_A9151", "65" }));

            Assert.Equal(new[] { "TrkPerPreferredSitesSiteID_A9151:" + CPSErrorCodes.INVALID_SITEID_VALUE_FOR_AMSS_SYSTEM_WITH_SMALLER_RANGE }, Invalid(doc));

            LoaderTests.Field(Top(doc, "CommonTypeIITrkPreferredSite"), "TrkPerPreferredSitesSiteID_A9151").SetFieldValue("64");
            Assert.Empty(Invalid(doc));
        }

        /// <summary>
        /// A trunking system whose dynamic regrouping is on takes a zone, not the "none" entry of its reference field.
        /// </summary>
        [Fact]
        public void DynamicRegroupingTakesAZoneNotNone()
        {
            IBLDocument doc = Open(Set("CommonTypeIITrunkingSystem", new[] { "TrkSysFeaturesDynamicRegroupingEnable_A7969", "true" },
                new DBRefField { Name = "TrkSysFeaturesZone_A9717", Value = "ID_NONE_1" }));

            Assert.Equal(new[] { "TrkSysFeaturesZone_A9717:" + CPSErrorCodes.INSTANCED_DYNAMIC_REGROUP_ENABLE_CHECK_TO_FAIL_ERROR }, Invalid(doc));

            LoaderTests.Field(Top(doc, "CommonTypeIITrunkingSystem"), "TrkSysFeaturesDynamicRegroupingEnable_A7969").SetFieldValue("false");
            Assert.Empty(Invalid(doc));
        }

        /// <summary>
        /// A one-touch button invokes status only when its trunking system's status aliases are on. The rule is a
        /// cross-set one, which a configuration never runs: it runs in the set opened for editing.
        /// </summary>
        [Fact]
        public void AOneTouchButtonInvokesStatusOnlyWhenStatusAliasesAreOn()
        {
            IBLDocument doc = OpenSet(Set("CommonTypeIITrunkingSystem", new[] { "TrkSysStatusAliasStatusAliasEnable_A9195", "false" },
                TELTERARuleTests.Single("CommonTypeIITrunkingOneTouch", "TrkSysOneTouchFeature_A8614", "ID_STATUS")));

            Assert.Equal(new[] { "TrkSysOneTouchFeature_A8614:" + CPSErrorCodes.SetFsTxFreqToOneTouchIndex_Error }, Invalid(doc));

            LoaderTests.Field(Top(doc, "CommonTypeIITrunkingSystem"), "TrkSysStatusAliasStatusAliasEnable_A9195").SetFieldValue("true");
            Assert.Empty(Invalid(doc));
        }

        /// <summary>
        /// Site trunking is not indicated by an alert when all trunking is disabled: a cross-set rule of the trunking-wide
        /// set, run in the set opened for editing with the general settings it reads loaded beside it.
        /// </summary>
        [Fact]
        public void SiteTrunkingIsNotAlertedWhenAllTrunkingIsDisabled()
        {
            IBLDocument doc = OpenSet(TELTERARuleTests.Single("CommonTrunkingWide", "RC_STIS", "ALERTDISPLAY"),
                TELTERARuleTests.Single("GeneralSettings", "RC_DISABLEALLT", "true"));

            Assert.Equal(new[] { "RC_STIS:" + CPSErrorCodes.default_error }, Invalid(doc));

            LoaderTests.Field(Top(doc, "CommonTrunkingWide"), "RC_STIS").SetFieldValue("DISPLAYONLY");
            Assert.Empty(Invalid(doc));
        }

        /// <summary>
        /// A control channel of an 800 MHz system receives on the 12.5 kHz raster of the radio's 800 MHz split: a rule of
        /// the control channels that reads the radio-wide splits, run in the equipment set opened for editing with the
        /// radio-wide set loaded beside it.
        /// </summary>
        [Fact]
        public void AControlChannelReceivesOnTheRasterOfItsSplit()
        {
            IBLDocument doc = OpenSet(FneSet("100",
                    TELTERARuleTests.Single("CommonTypeIIFNEOBTChanAssign", "TrkSysOBTChannelAssignmentListRxEnable_A9001", "true"),
                    TELTERARuleTests.Single("CommonTypeIIFNEControlChannel", "TrkSysControlChannelsRxFrequencyMHz_A9018", "851.00625")),
                Set("RadioWide", new[] { "RadInfoFrequencyRangesOpenFrequency_A22699", "false" },
                    TELTERARuleTests.Single("RxFrequencySplit", "RadWideLabtoolRxBandSplitName_A24797", "ID_P_800M", "RadWideLabtoolRxStartFrequencySplit_A9032", "851", "RadWideLabtoolRxEndFrequencySplit_A9015", "870")));

            // The split's band name takes its choices from the ASTRO lists, which a TELTERA document is not served: that
            // field stays invalid, the control channel's frequency is what the rule decides.
            Assert.Contains("TrkSysControlChannelsRxFrequencyMHz_A9018:" + CPSErrorCodes.FREQUENCY_IS_INVALID, Invalid(doc));

            LoaderTests.Field(Item(doc, Fne, "CommonTypeIIFNEControlChannel"), "TrkSysControlChannelsRxFrequencyMHz_A9018").SetFieldValue("851.0125");
            Assert.DoesNotContain(Invalid(doc), node => node.StartsWith("TrkSysControlChannels", StringComparison.Ordinal));
        }
    }
}
