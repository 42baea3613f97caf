using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Operations.Interfaces
{
    /// <summary>
    /// Provide synch data functions
    /// </summary>
    public interface ISyncData
    {
        /// <summary>
        /// Check if the given set and pac type need sycn the radio data from radio.
        /// </summary>
        /// <param name="SetName">The given set name</param>
        /// <param name="pacType">The given pac name</param>
        /// <returns>Check is boolean value </returns>
        bool IsSetTypeNeedSync(string SetName, PACType pacType);
    }
}
