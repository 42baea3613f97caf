/*
 * Holds one process-wide mode switch. DefaultContext creates a single BLLContext on first access
 * and returns that same instance afterward. Every instance starts in RM mode because isCPSMode
 * starts false, and IsRMMode is the negation of IsCPSMode, so exactly one mode is active.
 */
namespace BL.Core.Interface
{
    public class BLLContext
    {
        public BLLContext()
        {
        }

        private static BLLContext defaultContext;
        public static BLLContext DefaultContext
        {
            get
            {
                if (defaultContext == null)
                {
                    defaultContext = new BLLContext();
                }

                return defaultContext;
            }
        }

        private bool isCPSMode = false;
        public void SwitchToCPSMode()
        {
            isCPSMode = true;
        }

        public void SwitchToRMMode()
        {
            isCPSMode = false;
        }

        public bool IsCPSMode()
        {
            return isCPSMode;
        }

        public bool IsRMMode()
        {
            return !isCPSMode;
        }
    }
}
