/*
 * Base for field-value converters between EM values and BL nodes; it stores the creating factory
 * and the map item so subclasses can build nested converters and read the item's names.
 */
using BL.MapOfSyncProperties;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.RadioDataHandler.Interface {
    public abstract class CE_Base : IConvertEM2BLElementExecuter {
        protected ICE_Creater My_CE_Creater;
        protected MapOfSyncItem ThisMapOfSyncItem;

        public abstract Dictionary<string, object> ConvertFromEM2BL(object emValue, List<INode> blNode, object entityInstance);

        public abstract object ConvertFromBL2EM(List<INode> blNode);

        public CE_Base(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem) {
            My_CE_Creater = ce_Creater;
            ThisMapOfSyncItem = thisMapOfSyncItem;
        }
    }
}
