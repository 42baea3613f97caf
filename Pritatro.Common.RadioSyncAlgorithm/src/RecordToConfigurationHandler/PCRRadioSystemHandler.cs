/*
 * Merges records into PCR radio system models kept in the data source. Merger follows a
 * get-or-create pattern: first the per-type dictionary, then a model per record UUID, then
 * field-by-field assignment. MergerWithParent handles a record reached as a child. If the record
 * has a ConvPersUUID field, it is merged as a standalone radio system. Otherwise, selected DMR3
 * fields are copied onto the parent's existing model, and the site alias and ID are taken from the
 * PCRDMR3Sites entry whose UUID matches the parent's RefTrueRecordUUID_DMR3Site.
 */
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class PCRRadioSystemHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            object val = null;
            Dictionary<Guid, PCRRadioSystem> syncData = null;
            PCRRadioSystem model = null;
            if (dataSource.TryGetValue(record.TargetEntityType, out val) && val != null)
            {
                syncData = val as Dictionary<Guid, PCRRadioSystem>;
            }
            else
            {
                syncData = new Dictionary<Guid, PCRRadioSystem>();
                dataSource[record.TargetEntityType] = syncData;
            }
            if (!syncData.TryGetValue(record.RecordUuid, out model))
            {
                model = new PCRRadioSystem();
                syncData.Add(record.RecordUuid, model);
            }
            if (record.FieldItems != null)
            {
                IAccessor Accessor = AccessorFactory.BuildAccessor<PCRRadioSystem>();
                foreach (SyncData_FieldItem item in record.FieldItems)
                {
                    Accessor.SetValue(model, item.FieldID, item.FieldValue);
                }
            }
        }

        internal override void MergerWithParent(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record, Guid parentUuid)
        {
            object val = null;            
            // Field IDs are matched ignoring case. A record that carries ConvPersUUID is merged as
            // its own radio system rather than as data for the parent.
            if (record.GetFiledItemByID( "ConvPersUUID") !=null )
            {
                this.Merger(dataSource, record);
                return;
            }
            if (dataSource.TryGetValue(SyncDataTypes.PCRRadioSystem, out val) && val != null)
            {
                Dictionary<Guid, PCRRadioSystem> syncData = val as Dictionary<Guid, PCRRadioSystem>;
                PCRRadioSystem model = null;
                // If the parent has not been merged yet, or is stored as null, the child's values
                // are dropped.
                if (syncData.TryGetValue(parentUuid,out model) && model !=null )
                {
                    // Only these five fields plus the site list are read, and each is applied only
                    // when present. The casts expect string values for the UUID and alias and int
                    // values for the other three.
                    var item = record.GetFiledItemByID("DMR3SystemUUID");
                    if (item != null)
                        model.DMR3SystemUUID = (string)item.FieldValue;
                    item = record.GetFiledItemByID("DMR3SystemAlias");
                    if (item != null)
                        model.DMR3SystemAlias = (string)item.FieldValue;
                    item = record.GetFiledItemByID("NetworkId");
                    if (item != null)
                        model.NetworkId = (int)item.FieldValue;
                    item = record.GetFiledItemByID("NetWorkModel");
                    if (item != null)
                        model.NetWorkModel = (int)item.FieldValue;
                    item = record.GetFiledItemByID("DMR3FNEType");
                    if (item != null)
                        model.DMR3FNEType = (int)item.FieldValue;
                    item = record.GetFiledItemByID("PCRDMR3Sites");
                    if (item != null)
                    {
                        var DMR3_sites = (List<PCRDMR3Site>)item.FieldValue;
                        foreach (var DMR3_site in DMR3_sites)
                        {
                            // Every matching site is applied in list order, so if several share
                            // the UUID the last one wins.
                            if (DMR3_site.DMR3SiteUUID == model.RefTrueRecordUUID_DMR3Site)
                            {
                                model.SiteAlias = DMR3_site.DMR3SiteName;
                                model.SiteId = DMR3_site.DMR3SiteID;
                            }
                        }
                    }
                }
            }
        }
    }
}
