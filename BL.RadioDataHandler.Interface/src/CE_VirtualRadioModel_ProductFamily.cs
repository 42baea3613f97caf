/*
 * One-way converter that ignores the node's own value and returns the product line of the document
 * holding the single node.
 */
using BL.MapOfSyncProperties;
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.RadioDataHandler.Interface {
    public class CE_VirtualRadioModel_ProductFamily : CE_Base_OneWay {
        public CE_VirtualRadioModel_ProductFamily(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem) : base(ce_Creater, thisMapOfSyncItem) {

        }
        public override object ConvertFromBL2EM(List<INode> blNodes) {
            SyncDataUtility.AssertOnlyOne(blNodes);
            INode blNode = blNodes[0];
            // The enum is cast to its underlying integer for the EM side.
            return (int)blNode.Document.ProductLine;
        }
    }
}
