/*
 * Default two-way converter that copies a value unchanged between an EM property and a single BL
 * field, handing list fields to CE_ListField.
 */
using BL.MapOfSyncProperties;
using System.Collections.Generic;
using BL.Core.Interface;


namespace BL.RadioDataHandler.Interface {
    public class CE_Default : CE_Base {
        public CE_Default(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem): base(ce_Creater, thisMapOfSyncItem) {    
        }
        public override Dictionary<string, object> ConvertFromEM2BL(object emValue, List<INode> blNodes, object entityInstance) {
            // A null EM value writes nothing and returns null.
            if (emValue == null) {
                return null;
            }
            if (blNodes != null) {
                SyncDataUtility.AssertOnlyOne(blNodes);
                INode blNode = blNodes[0];
                if (blNode is IListField) {
                    return new CE_ListField(this.My_CE_Creater, this.ThisMapOfSyncItem).ConvertFromEM2BL(emValue, new List<INode>() { blNode }, entityInstance);
                }
                (blNode as IField).SetFieldValue(emValue);
                // The field has already been set above; the result pairs the node name with the
                // value written.
                return new Dictionary<string, object>() { { blNode.Name, emValue } };
            } else {
                // Without nodes nothing is written; the value is reported under the item's first
                // child name.
                return new Dictionary<string, object>() { { ThisMapOfSyncItem.ChildItemNames[0], emValue } };
            }
        }
        public override object ConvertFromBL2EM(List<INode> blNodes) {
            // Exactly one node is required; a node that is not a list field is read as an IField.
            SyncDataUtility.AssertOnlyOne(blNodes);
            INode blNode = blNodes[0];
            if (blNode is IListField) {
                return new CE_ListField(this.My_CE_Creater, this.ThisMapOfSyncItem).ConvertFromBL2EM(new List<INode>() { blNode });
            }
            return (blNode as IField).GetFieldValue();
        }
    }
}
