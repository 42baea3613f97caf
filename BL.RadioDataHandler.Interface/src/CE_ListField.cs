/*
 * Copies a single list field's value between the EM string and the BL IListField, in both
 * directions, without transforming it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.RadioDataHandler.Interface
{
    public class CE_ListField : CE_Base
    {
        #region caller methods
        public CE_ListField(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem)
            : base(ce_Creater, thisMapOfSyncItem)
        { }
        #endregion


        public override Dictionary<string, object> ConvertFromEM2BL(object emValue, List<INode> blNodes, object entityInstance)
        {
            // A null EM value returns null without touching the BL node.
            if (null == emValue)
            {
                return null; //from em 
            }

            string converedValue = (string)emValue;

            // With null blNodes only the dictionary is built. It is keyed by the first of the
            // ordered child item names; for example, name "Mode" and value "A" give {Mode: "A"}.
            if (null != blNodes)
            {
                SyncDataUtility.AssertOnlyOne(blNodes); 
                (blNodes[0] as IListField).Value = converedValue;
            }
            
            return new Dictionary<string, object>() { { ThisMapOfSyncItem.ChildItemNames[0], converedValue } };
        }

        /// <summary>
        /// Expects exactly one node and returns its Value unchanged.
        /// </summary>
        public override object ConvertFromBL2EM(List<INode> blNodes)
        {
            SyncDataUtility.AssertOnlyOne(blNodes);

            //Convert directly.
            return (blNodes[0] as IListField).Value;
        }
    }
}
