/*
 * Checks that a control channel's transmit frequency equals its sibling receive frequency minus a
 * fixed offset chosen by the receive value, reporting an invalid-value error on the node when it
 * does not.
 */
using BL.Core.Interface;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.EntityModel;

using Interface = BL.Core.Interface;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNEControlChannel
{
    [ConstraintSettingClassAttribute(
      /*container*/"CommonTypeIIFNEControlChannel",
      ConstraintLevel.Frontpanel)]
    public class CommonTypeIIFNEControlChannel_Internal
    {
        /*  
         * container: CommonTypeIIFNEControlChannel
         */
        [HostNodeAttribute("Valid", "TrkSysControlChannelsTxFrequencyMHz_A9535")]
        [ProductCPVersionAttribute(
                   Product = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.Astro25)]
        public static bool TxFrequencyMHz_ValueSetter(INode self)
        {
            IDecimalField txFreq = self as IDecimalField;
            IDecimalField rxFreq = self.GetSibling("TrkSysControlChannelsRxFrequencyMHz_A9018") as IDecimalField;

            decimal difference;
            // Offset is 45 below 875 and 39 at or above it, so receive 851 requires transmit 806
            // and receive 900 requires transmit 861.
            if (rxFreq.Value < 875)
            {
                difference = 45;
            }  
            else
            {
                difference = 39;
            }
            // Uses exact decimal equality, so any nonzero difference fails.
            bool ok = (txFreq.Value == rxFreq.Value - difference);
            if (!ok)
            {
                // Sends the error on this node and still returns false.
                self.SendInvalidError((CPSErrorCodes)300010009);
            }
            return ok;
        }
       }
}
