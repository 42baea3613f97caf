/*
 * Looks up the special-logic handler for a PAC type through the RFHandlerFactory singleton.
 */
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Operations.PacSpecialLogic.Service
{
    public class PacSpecialLogicFactory
    {
        public static IPacSpecialLogic GetPacSpecialLogic(PACType CurrentPAC)
        {
            // The as cast returns null when the handler is not an IPacSpecialLogic, so callers
            // should check.
            return RFHandlerFactory.Instance().Get_PacSpecialLogic(CurrentPAC) as IPacSpecialLogic;
        }
    }
}
