/*
 * One-way converter that reads a single BL field's value for the EM side, delegating list fields
 * to CE_ListField and logging before it throws when the node is not a usable field.
 */
using BL.MapOfSyncProperties;
using System;
using System.Collections.Generic;
using BL.Core.Interface;
using BL.Utility;
using System.Globalization;
using Pritatro.Common.CommonLib;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RadioDataHandler.Interface {
    public class CE_Default_OneWay : CE_Base_OneWay {
        public CE_Default_OneWay(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem) : base(ce_Creater, thisMapOfSyncItem) {

        }
        public override object ConvertFromBL2EM(List<INode> blNodes) {
            // AssertOnlyOne accepts a list with one null element, so the null case is handled
            // below.
            SyncDataUtility.AssertOnlyOne(blNodes);
            INode blNode = blNodes[0];
            if (blNode is IListField) {
                return new CE_ListField(this.My_CE_Creater, this.ThisMapOfSyncItem).ConvertFromBL2EM(new List<INode>() { blNode });
            }
            // Each error message names the map item's record set, first child name and property
            // name, so the failing mapping can be found in the logs.
            if(blNode == null) {
                string err = string.Format(CultureInfo.InvariantCulture,"ConvertFromBL2EM, blNode is null. MapofItem recset name {0}, childname {1}, property name {2}", ThisMapOfSyncItem.BLRecSetName, ThisMapOfSyncItem.ChildItemNames[0], ThisMapOfSyncItem.PropertyInfoName);
                LogManager.GetLogger("Exception_Logger").Error(err);
            } else if ( ! (blNode is IField)) {
                string err = string.Format(CultureInfo.InvariantCulture,"ConvertFromBL2EM, blNode is not IField. MapofItem recset name {0}, childname {1}, property name {2}", ThisMapOfSyncItem.BLRecSetName, ThisMapOfSyncItem.ChildItemNames[0], ThisMapOfSyncItem.PropertyInfoName);
                LogManager.GetLogger("Exception_Logger").Error(err);
            }
            // This covers both null and non-field nodes, so either case is logged above and then
            // raised as a general Exception.
            if ( ! (blNode is IField)) {
                throw new Exception(string.Format(CultureInfo.InvariantCulture,"ConvertFromBL2EM, (blNode as IField) is null object. MapofItem recset name {0}, childname {1}, property name {2}", ThisMapOfSyncItem.BLRecSetName, ThisMapOfSyncItem.ChildItemNames[0], ThisMapOfSyncItem.PropertyInfoName));
            }
            return (blNode as IField).GetFieldValue();
        }
    }
}
