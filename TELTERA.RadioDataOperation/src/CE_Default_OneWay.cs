using BL.RadioDataHandler.Interface;

namespace TELTERA.RadioDataOperation
{
    /// <summary>
    /// PAC Specific implementation for 
    ///     BL layer record embedded record set of one kind to EM(Radio) layer record set
    ///                                 non embedded BL layer record to EM(Radio) layer record
    /// </summary>
    public class CE_Default_OneWay : global::BL.RadioDataHandler.Interface.CE_Default_OneWay
    {
        /// <summary>
        /// CE_Default_OneWay constructor
        /// </summary>
        /// <param name="ce_Creater"></param>
        /// <param name="thisMapOfSyncItem">Where create the instance for </param>
        public CE_Default_OneWay(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem)
            : base(ce_Creater, thisMapOfSyncItem)
        {
        }
    }
}
