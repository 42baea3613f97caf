/*
 * Keeps each Wi-Fi entry's password consistent with its encryption and checks SSIDs across the
 * whole list. With encryption set to NONE, the password is reset to its default, treated as not
 * applicable and not required. With any other encryption, an empty password is an error. SSIDs are
 * checked together over the set so that empty and repeated values can be flagged.
 */
using System.Collections.Generic;
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;

namespace TELTERA.RadioFeatures.Constraints.Wifi_List
{
    [ConstraintSettingClass("Wifi", ConstraintLevel.InternalCrossColumnBasedSharing)]
    public static class WifiList_Internal
    {
        #region TELTERAWiFiPassword

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_PassiveValueSetter, TELTERAWiFiListConsts.TELTERA_WIFIPASSWORD)]
        public static void ConTELTERAClearWiFiPWD(INode self)
        {
            IListField encryption = self.GetSibling(TELTERAWiFiListConsts.TELTERA_WIFIENCRYPTION) as IListField;
            IStrField passwd = self as IStrField;
            //when the password is not applicable for the WiFi, clear the password
            if (encryption.Value == TELTERAWiFiEncryption_Lov.ID_TELTERAWifiEncryption_Lov_NONE.Key)
            {
                // Resets the password to the field's default rather than to an empty string,
                // whatever that default is.
                passwd.Value = passwd.Default;
            }
        }
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Applicable, TELTERAWiFiListConsts.TELTERA_WIFIPASSWORD)]
        public static bool ConTELTERAWiFiPasswordIsApp(INode self)
        {
            IListField encryption = self.GetSibling(TELTERAWiFiListConsts.TELTERA_WIFIENCRYPTION) as IListField;
            return encryption.Value != TELTERAWiFiEncryption_Lov.ID_TELTERAWifiEncryption_Lov_NONE.Key;
        }
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAWiFiListConsts.TELTERA_WIFIPASSWORD)]
        public static bool ConTELTERAWiFiPasswordIsValid(INode self)
        {
            bool isValid = true;
            IListField encryption = self.GetSibling(TELTERAWiFiListConsts.TELTERA_WIFIENCRYPTION) as IListField;
            IStrField passwd = self.GetSibling(TELTERAWiFiListConsts.TELTERA_WIFIPASSWORD) as IStrField;
            // Example: encryption NONE with an empty password passes, while any other encryption
            // with a null or empty password sends the error.
            if (string.IsNullOrEmpty(passwd.Value) && encryption.Value != TELTERAWiFiEncryption_Lov.ID_TELTERAWifiEncryption_Lov_NONE.Key)
            {
                self.SendInvalidError(CPSErrorCodes.PBBWIFIPASSWORDCANNOTNULL);
                isValid = false;
            }
            return isValid;
        }

        #endregion TELTERAWiFiPassword

        #region TELTERAWiFiSSID

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_ValidityAll, TELTERAWiFiListConsts.TELTERA_WIFISSID)]
        public static void ConTELTERAWiFiSSIDIsValid(IRecSet set, IDictionary<INode, bool> result)
        {
            // Counts each SSID value over all string-field keys in result before judging any of
            // them, because uniqueness needs the complete counts.
            Dictionary<string, int> occNum = new Dictionary<string, int>();
            IList<INode> nodes = new List<INode>();
            foreach (INode node in result.Keys)
            {
                if (node is IStrField ssid)
                {
                    if (occNum.ContainsKey(ssid.Value))
                        occNum[ssid.Value]++;
                    else
                        occNum[ssid.Value] = 1;
                    nodes.Add(node);
                }
            }
            foreach (var node in nodes)
            {
                if (node is IStrField ssid)
                {
                    // Empty SSIDs are tested first, so several empty entries get the empty-SSID
                    // error rather than the uniqueness error.
                    if (string.IsNullOrEmpty(ssid.Value))
                    {
                        node.SendInvalidError(CPSErrorCodes.PBBWIFISSIDCANNOTNULL);
                        result[node] = false;
                    }
                    else if (occNum[ssid.Value] > 1)
                    {
                        // Every copy is flagged, including the first: SSIDs "A", "A", "B" mark
                        // both "A" nodes false and leave the "B" entry in result as it was.
                        node.SendInvalidError(CPSErrorCodes.PBBWIFISSIDSHOULDBEUNIQUE);
                        result[node] = false;
                    }
                }
            }
        }
        #endregion
    }
}
