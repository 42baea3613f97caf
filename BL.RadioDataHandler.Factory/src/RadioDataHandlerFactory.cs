/*
 * Hands out PAC-specific radio data handlers by asking the RFHandlerFactory singleton for an
 * object for the given PACType and casting it to the expected interface.
 */
using BL.RadioDataHandler.Interface;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RadioDataHandler.Factory
{
    public class RadioDataHandlerFactory
    {
        public static IPACSpecialLogic CreateRadioDataHandler(PACType CurrentPAC)
        {
            // The as cast yields null rather than throwing when the returned object lacks this
            // interface; the two methods below behave the same way.
            return RFHandlerFactory.Instance().Get_RadioDataOperation_PACSpecialHandler(CurrentPAC) as IPACSpecialLogic;
        }

        public static ISyncMapHandler CreateSyncMapHandler(PACType CurrentPAC)
        {
            return RFHandlerFactory.Instance().Get_RadioDataOperation_SyncMapHandler(CurrentPAC) as ISyncMapHandler;
        }

        public static ICE_Creater CreateDicOfCECreater(PACType CurrentPAC)
        {
            return RFHandlerFactory.Instance().Get_RadioDataOperation_CE_Creater(CurrentPAC) as ICE_Creater;
        }
    }
}
