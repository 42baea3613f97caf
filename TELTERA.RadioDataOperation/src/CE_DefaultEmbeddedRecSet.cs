using BL.RadioDataHandler.Interface;

namespace TELTERA.RadioDataOperation
{
    /// <summary>
    /// PAC Specific implementation for converting embedded record set that BL Layer Record Set can't be contained in other BL Layer Record Set
    /// </summary>
    public class CE_DefaultEmbeddedRecSet : global::BL.RadioDataHandler.Interface.CE_DefaultEmbeddedRecSet
    {

        /// <summary>
        /// CE_DefaultEmbeddedRecSet constructor
        /// </summary>
        /// <param name="ce_Creater"></param>
        /// <param name="thisMapOfSyncItem"></param>
        public CE_DefaultEmbeddedRecSet(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem)
            : base(ce_Creater, thisMapOfSyncItem)
        {
        }
    }
}
