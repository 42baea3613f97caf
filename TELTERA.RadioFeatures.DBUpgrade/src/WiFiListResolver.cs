using BL.DBUpgrade;

namespace TELTERA.RadioFeatures.DBUpgrade
{
    /// <summary>
    /// Data model R02.00: the name of a Wi-Fi network, kept as TELTERAWiFiName before, is TELTERAWiFiSSID.
    /// </summary>
    [DBResolverSet(MasterSet = "WiFiList", ToVersion = "R02.00")]
    public static class WiFiListResolver
    {
        private const string OldNetworkNameField = "TELTERAWiFiName";
        private const string NetworkNameField = "TELTERAWiFiSSID";

        [DBResolver]
        public static void RenameNetworkName(IResolverConext context)
        {
            foreach (IRecordAccessor network in context.Master.GetEmbeddedSets("Wifi"))
            {
                if (network.IsFieldExist(OldNetworkNameField))
                {
                    network.UpdateFieldValue(NetworkNameField, network.GetFieldValue(OldNetworkNameField));
                }
            }
        }
    }
}
