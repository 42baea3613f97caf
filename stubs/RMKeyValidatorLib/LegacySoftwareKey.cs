// Stand-in for the outside library RMKeyValidatorLib: LegacySoftwareKey reads a legacy software system key
// file. The stand-in's file holds one line, the system ID in hex (for example "1A2").
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;

namespace RMKeyValidatorLib
{
    public class LegacySoftwareKey
    {
        /// <summary>
        /// Reads the system ID of a legacy key file
        /// </summary>
        /// <returns>The system ID, or 0 when the file is not a key file (with a status message)</returns>
        public int readASystemKey(string fileName, Collection<StatusMsg> statusInfo)
        {
            int systemId = 0;
            try
            {
                string text = File.ReadAllText(fileName).Trim();
                if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out systemId) || systemId <= 0)
                {
                    systemId = 0;
                    statusInfo.Add(new StatusMsg(fileName + ": not a system key file."));
                }
            }
            catch (IOException ex)
            {
                statusInfo.Add(new StatusMsg(fileName + ": " + ex.Message));
            }

            return systemId;
        }
    }
}
