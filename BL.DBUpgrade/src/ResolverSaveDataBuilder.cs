/*
 * Turns the changes recorded in a ResolverConext into one DBResolverSaveData. The constructor
 * fills in the target version and master id and creates empty change lists. Build refreshes the
 * record order, adds at most one node change plus the relationship changes for each updated
 * record, and then appends one map per reference change. saveData is created once per builder, so
 * Build appends to the same lists and returns that same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.DBUpgrade
{
    class ResolverSaveDataBuilder
    {
        private ResolverConext context;
        private DBResolverSaveData saveData;

        public ResolverSaveDataBuilder(ResolverConext context)
        {
            this.context = context;
            saveData = new DBResolverSaveData()
            {
                ToVersion = this.context.ToVersion,
                MasterId = new Guid(context.Master.UUID)
            };
            saveData.DBNodeChange = new List<DBUpdate>();
            saveData.RelationshipChange = new List<RelationshipMap>();
            saveData.ConfigRelationshipChanges = new List<ConfigRelationshipChange>();
        }

        public DBResolverSaveData Build()
        {
            // The order is refreshed before any NewIndex is read for the Add and Order maps below.
            context.RefreshRecordsOrder();
            foreach(var record in context.GetUpdatedRecords())
            {
                BuildDBUpdate(record);
                BuildRelationshipMap(record);
            }
            BuildForReferenceChanges();
            return saveData;
        }

        private void BuildDBUpdate(RecordAccessor record)
        {
            DBUpdate dbUpdate = null;
            // Flags are tested as Delete, then Create, then Modify, and only the first match
            // counts: Create|Modify gives one Create update and Delete|Create one Delete; with
            // none of these flags no update is added.
            if((record.ResolveUpdateType & UpdateType.Delete) == UpdateType.Delete)
            {
                dbUpdate = CreateDBUpdate(record, RecordModifier.Delete);
            }
            else if((record.ResolveUpdateType & UpdateType.Create) == UpdateType.Create)
            {
                dbUpdate = CreateDBUpdate(record, RecordModifier.Create);
            }
            else if((record.ResolveUpdateType & UpdateType.Modify) == UpdateType.Modify)
            {
                dbUpdate = CreateDBUpdate(record,RecordModifier.Modify);
            }
            if(dbUpdate != null)
            {
                saveData.DBNodeChange.Add(dbUpdate);
            }      
            
        }

        private void BuildRelationshipMap(RecordAccessor record)
        { 
            // The three checks are independent, so one record can give several entries; a record
            // flagged Remove|Add gets a removal under its original parent and an addition under
            // its new one.
            if((record.ResolveUpdateType & (UpdateType.Remove | UpdateType.Delete)) != 0)
            {
                // With no original parent, the record is removed from the configuration itself
                // rather than from a parent record.
                if(record.OriginParentSummary == null)
                {
                    var change = CreateConfigRelationshipChange(record, ConfigRelationshipChangeType.Remove);
                    saveData.ConfigRelationshipChanges.Add(change);
                }
                else 
                {
                    RelationshipMap map = CreateRelationshipMap(record, RelationshipModifier.Remove);
                    // CreateRelationshipMap filled Parent from the current parent; a removal has
                    // to name the original parent instead.
                    map.Parent = record.OriginParentSummary;
                    saveData.RelationshipChange.Add(map);
                }
            }
            if((record.ResolveUpdateType & (UpdateType.Add)) == UpdateType.Add)
            {
                if (record.Parent != null)
                {
                    RelationshipMap map = CreateRelationshipMap(record, RelationshipModifier.Add);
                    map.Order = record.NewIndex;
                    saveData.RelationshipChange.Add(map);
                }
                else 
                {
                    var change = CreateConfigRelationshipChange(record, ConfigRelationshipChangeType.Add);
                    saveData.ConfigRelationshipChanges.Add(change);
                }
            }
            // A reorder map is made only when Order is the sole flag; Order combined with any
            // other flag gives no reorder map.
            if(record.ResolveUpdateType == UpdateType.Order)
            {
                RelationshipMap map = CreateRelationshipMap(record, RelationshipModifier.Reorder);
                map.Order = record.NewIndex;
                saveData.RelationshipChange.Add(map);
            }
        }

        internal DBUpdate CreateDBUpdate(RecordAccessor record,RecordModifier modifier)
        {
            var node = record.CreateSelfDBNode();
            // ImpactedProductFamilyAndVersion is always an empty map here.
            return new DBUpdate()
            {
                ImpactedProductFamilyAndVersion = new Dictionary<Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily,string>(),
                node = node,
                recordModifier = modifier
            };
        }

        internal RelationshipMap CreateRelationshipMap(RecordAccessor record, RelationshipModifier relationshipModifier) 
        {
            // The relationship takes the child's record type as its name, the same value as
            // Child.RecordType, and is marked as needing no relationship check.
            return new RelationshipMap()
            {
                Parent = record.CreateParentRecordSummary(),
                Child = new RecordSummary()
                {
                    UUID = record.UUID,
                    RecordType = record.Name
                },
                RelationshipChange = relationshipModifier,
                RelationshipName = record.Name,
                IsNeedCheckRelationShip = false
            };
        }

        private ConfigRelationshipChange CreateConfigRelationshipChange(RecordAccessor record,
            ConfigRelationshipChangeType changeType)
        {
            return new ConfigRelationshipChange()
            {
                Record = new RecordSummary() {RecordType = record.Name, UUID = record.UUID},
                ChangeType = changeType
            };
        }

        private void BuildForReferenceChanges()
        {
            // Each reference change builds its own map; these follow all the record-based entries
            // in RelationshipChange.
            foreach(var change in context.GetAllReferChanges())
            {
                RelationshipMap map = change.BuildRelationShipChanges();
                saveData.RelationshipChange.Add(map);
            }
        }
    }
}
