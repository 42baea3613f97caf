using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Operations
{
    /// <summary>
    /// Interface for Save operations
    /// </summary>
    public interface ISaveOperaton
    {
        /// <summary>
        /// determine if current doc can be saved to the server or not
        /// </summary>
        /// <param name="curPac">current pac code</param>
        /// <param name="doc">document</param>
        /// <returns></returns>
        bool CanSaveDoc(PACType curPac, IBLDocument doc);

        /// <summary>
        /// Get the save data from the doc, which would be sent to server to save
        /// </summary>
        /// <param name="curPac">current pac code</param>
        /// <param name="doc">document</param>
        /// <param name="isSubmitToServer">is server model then first version = true</param>
        /// <returns></returns>
        BLEditSaveDataArg GetSaveDataFromDoc(PACType curPac, IBLDocument doc, bool isSubmitToServer = false);
        
        /// <summary>
        /// Determine if the changes in the doc can impact the configuration.
        /// </summary>
        /// <param name="doc">the doc.</param>
        /// <returns>Returns true or false.</returns>
        bool HasImpactConfiguration(IBLDocument doc);
    }
}
