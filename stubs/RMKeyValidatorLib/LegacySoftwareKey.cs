// Stand-in for the outside library RMKeyValidatorLib: LegacySoftwareKey reads a legacy software system key
// file. The real key file format is not had, so, like a licence server's stand-in, it validates no file: every
// file is refused with a status message.
using System.Collections.ObjectModel;

namespace RMKeyValidatorLib
{
    public class LegacySoftwareKey
    {
        /// <summary>
        /// Reads the system ID of a legacy key file
        /// </summary>
        /// <returns>0 for every file (with a status message): the stand-in validates no key</returns>
        public int readASystemKey(string fileName, Collection<StatusMsg> statusInfo)
        {
            statusInfo.Add(new StatusMsg(fileName + ": not a valid system key file."));
            return 0;
        }
    }
}
