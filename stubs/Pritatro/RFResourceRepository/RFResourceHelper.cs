// Stand-in for the outside resource repository (RFResourceRepository and
// Pritatro.CommonCPS.Server.RFResourceRepository): the localized-text lookup that BL.Core calls. It holds no
// localized texts, so a resource id reads as itself.
using System.Globalization;

namespace RFResourceRepository
{
    public class RFResourceHelper
    {
        private static readonly RFResourceHelper instance = new RFResourceHelper();

        public static RFResourceHelper Instance()
        {
            return instance;
        }

        public string GetRFResourceValueByResourceID(string resourceID, CultureInfo culture)
        {
            return resourceID;
        }
    }
}

namespace Pritatro.CommonCPS.Server.RFResourceRepository
{
    public static class RFResourceRepositoryResource
    {
        public enum PCRFResourceRepositoryMessageID
        {
        }
    }
}
