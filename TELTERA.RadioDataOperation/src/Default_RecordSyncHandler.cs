using BL.RadioDataHandler.Interface;

namespace TELTERA.RadioDataOperation
{
    /// <summary>
    /// Implementation the default strategy for syncing DS Record Set to another
    /// </summary>
    public class Default_RecordSyncHandler : Base_RecordSyncHandler
    {
        /// <summary>
        /// Default_RecordSyncHandler constructor
        /// </summary>
        /// <param name="thisMapOfRecSet">The mapping for the DS Record Set 1 to DS Record Set 2</param>
        public Default_RecordSyncHandler(MapOfOneTypeOfRecset thisMapOfRecSet)
            :base(thisMapOfRecSet)
        {
        }
    }
}
