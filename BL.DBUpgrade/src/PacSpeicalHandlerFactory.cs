/*
 * Shared single factory that picks the special configuration-upgrade handler for a PAC type. PCR
 * gets a new PCRSpeicalHandlerForConfUpgrader on each call; any other type gets null, which
 * callers must handle.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.DBUpgrade
{
    public class PacSpeicalHandlerFactory
    {
        private static PacSpeicalHandlerFactory instance = new PacSpeicalHandlerFactory();

        public static PacSpeicalHandlerFactory GetInstance()
        {
            return instance;
        }

        public IPacSpeicalHandlerForConfUpgrader Create(PACType pac)
        {
            if (pac == PACType.PCR)
                return new PCRSpeicalHandlerForConfUpgrader();
            return null;
        }
    }
}
