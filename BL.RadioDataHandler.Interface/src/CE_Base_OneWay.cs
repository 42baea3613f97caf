/*
 * Base for converters that run only from BL to EM; the EM-to-BL direction is sealed to return null
 * without touching the nodes, so subclasses implement just ConvertFromBL2EM.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.RadioDataHandler.Interface {
    public abstract class CE_Base_OneWay : CE_Base {
        public CE_Base_OneWay(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem) : base(ce_Creater, thisMapOfSyncItem) {
        }

        public abstract override object ConvertFromBL2EM(List<INode> blNodes);

        public sealed override Dictionary<string, object> ConvertFromEM2BL(object emValue, List<INode> blNodes, object entityInstance) {
            return null;
        }
    }
}
