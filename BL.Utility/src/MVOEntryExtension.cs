using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Utility
{
    /// <summary>
    /// Helpers of the model/version/options entry.
    /// </summary>
    public static class MVOEntryExtension
    {
        #region public method
        /// <summary>
        /// Keeps the radio's flash size with the entry.
        /// </summary>
        public static void SetFlashSize(this MVOEntry mvoEntry, string flashSize)
        {
            mvoEntry.FlashSize = flashSize;
        }
        #endregion
    }
}
