/*
 * Rewrites GUID references in a copied radio system record so that they point at the copies' new
 * identifiers. Replace walks the field list once and acts only on the three listed field IDs. For
 * each, it parses the value as a GUID and swaps it for its mapped target; null values, unparsable
 * strings and GUIDs that are not in the map stay as they are.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class ASTRO_RS_DP_Handler : IReplaceHandler
    {

        #region IReplaceHandler 成员

        public void Replace(List<SyncData_FieldItem> SyncRecordData, IDictionary<Guid, Guid> GuidMaps, Dictionary<string, object> extData)
        {
            if (SyncRecordData != null)
            {
                foreach (var dataItem in SyncRecordData)
                {
                    string itemKey = dataItem.FieldID;
                    if (itemKey == "RefTrueRecordUUID_FNE" || itemKey == "RefTrueRecordUUID" || itemKey == "SelectedDataProfileName")
                    {
                        Guid srcGuid, targetGuid;
                        // Because the conditions short-circuit, the value is replaced only when
                        // the value parses and its GUID is a key in GuidMaps. A GUID with no entry
                        // in the map is left unchanged.
                        if (dataItem.FieldValue != null && Guid.TryParse((string)dataItem.FieldValue, out srcGuid) && GuidMaps.TryGetValue(srcGuid, out targetGuid))
                        {
                            dataItem.FieldValue = targetGuid.ToString();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
