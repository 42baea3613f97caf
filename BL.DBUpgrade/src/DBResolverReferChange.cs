/*
 * Tracks one reference field on a host record and turns a change in its value into an UPDATE
 * relationship entry. The starting value is captured in the constructor, so the field must be
 * wrapped before it is edited. ReferSetName should be set before BuildRelationShipChanges, because
 * it becomes the child's record type.
 */
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;


namespace BL.DBUpgrade
{
    internal class DBResolverReferChange
    {
        private string originalValue;
        public DBResolverReferChange(RecordAccessor hostRecord, DBRefField field)
        {
            this.HostRecord = hostRecord;
            this.Field = field;
            this.originalValue = field.Value;
        }
        public RecordAccessor HostRecord { get; private set; }
        public DBRefField Field { get; private set; }
        public string ReferSetName { get; set; }

        /// <summary>
        /// Reports no change when the value is unchanged, or when both the old and the new value
        /// fail IsUnqiueRecordIdentifier. Going from an identifier to a non-identifier, or the
        /// reverse, counts as a change.
        /// </summary>
        public bool HasRelationshipChange()
        {
            if (this.originalValue == Field.Value)
                return false;
            if (!this.originalValue.IsUnqiueRecordIdentifier() && !Field.Value.IsUnqiueRecordIdentifier())
                return false;
            return true;
        }
        /// <summary>
        /// Returns null when there is no change; otherwise the child is the field's current value,
        /// linked from the host record.
        /// </summary>
        public RelationshipMap BuildRelationShipChanges()
        {
            if (!this.HasRelationshipChange())
                return null;
            RelationshipMap map = new RelationshipMap
            {
                Parent = HostRecord.CreateRecordSummary(),
                Child = new RecordSummary
                {
                    UUID = Field.Value,
                    RecordType = this.ReferSetName
                },
                RelationshipChange = RelationshipModifier.UPDATE,
                RelationshipName = Field.Name,
                IsNeedCheckRelationShip = false
            };
            return map;
        }
    }
}
