using BL.RadioDataHandler.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace TELTERA.RadioDataOperation
{
    /// <summary>
    /// PAC Specific implementation for convert 
    ///     embedded em record set that can't be contained in BL layer Recordset 
    ///                        to BL layer RecordSet
    /// and 
    ///     non embedded EM record that can't be contained in BL layer Record 
    ///                        to BL layer Record
    /// </summary>
    public class CE_Default : global::BL.RadioDataHandler.Interface.CE_Default
    {
        /// <summary>
        /// CE_Default constructor
        /// </summary>
        /// <param name="ce_Creater"></param>
        /// <param name="thisMapOfSyncItem">Where create the instance for </param>
        public CE_Default(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem)
            : base(ce_Creater, thisMapOfSyncItem)
        {
        }
    }
}
