using BL.RadioDataHandler.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace TELTERA.RadioDataOperation
{
    /// <summary>
    /// The converter for convert EM(entity model) record instance to BL(business layer) record instance
    /// </summary>
    public class ConvertEM2BLElementCreater : BaseCECreater
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ConvertEM2BLElementCreater()
        {
            CurrentPAC = PACType.TELTERA;
        }
    }
}
