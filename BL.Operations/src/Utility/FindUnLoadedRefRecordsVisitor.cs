/*
 * Gathers reference fields whose currently selected record is unavailable, grouped by the record
 * that owns them. Each such field yields a RecordSummary of its parent record (UUID, set name,
 * timestamp) and a ReferFieldInfo. The ReferFieldInfo holds the referenced UUID, the refer set
 * name and whether that set is embedded.
 */
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Utility;

namespace BL.Operations.Utility
{
    public class FindUnLoadedRefRecordsVisitor : Visitor
    {
        private Dictionary<RecordSummary, List<ReferFieldInfo>> unLoadedRefRecords = new Dictionary<RecordSummary, List<ReferFieldInfo>>();

        public Dictionary<RecordSummary, List<ReferFieldInfo>> UnLoadedRefRecords
        {
            get{return unLoadedRefRecords;}
        }

        public override void VisitField(IField dlField)
        {
            if (dlField is IRefField && (dlField as IRefField).isCurValueSelRecodUnAvailable)
            {
                IRecord record = dlField.Parent as IRecord;
                IRefField refField = dlField as IRefField;
                var recordSummary = new RecordSummary
                {
                    UUID = record.UUID, SetName = record.RecSet.Name, Timestamp = record.Timestamp
                };
                var referFieldInfo =new ReferFieldInfo()
                {
                    ReferenceUUID = refField.Value, ReferSetName = refField.CurReferSetType, IsEmbeddedSet = IsEmbeddedSet(dlField.Document.ProductLine.Convert(),refField.CurReferSetType)
                };
                // Fields share a list only when the dictionary treats the new RecordSummary as
                // equal to an existing key; a null list under an existing key is replaced before
                // adding.
                if (unLoadedRefRecords.ContainsKey(recordSummary))
                {
                    if(unLoadedRefRecords[recordSummary]==null)
                    {
                        unLoadedRefRecords[recordSummary] = new List<ReferFieldInfo>();
                    }
                    unLoadedRefRecords[recordSummary].Add(referFieldInfo);
                }
                else
                    unLoadedRefRecords.Add(recordSummary, new List<ReferFieldInfo>(){referFieldInfo});
            }
        }

        /// <summary>
        /// A set counts as embedded when its structure header's Type text equals the name of
        /// SetTypeEmbededd.
        /// </summary>
        private bool IsEmbeddedSet(PACType pacType, string setName)
        {
            StructHeader structheader = BLOperationInternalUtilitiy.GetStructureHeader(pacType, setName);
            if (structheader.Type == RelationShipType.SetTypeEmbededd.ToString())
            {
                return true;
            }
            return false;
        }
    }
}
