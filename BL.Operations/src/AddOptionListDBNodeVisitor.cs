/*
 * Attaches minimum option collections to records while a DBNode tree is visited. The constructor
 * re-keys the given map by record UUID, and VisitRecord stores the matching collection on each
 * visited record with that UUID.
 */
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Operations
{
    internal class AddOptionListDBNodeVisitor : DBNodeVisitor
    {
        private Dictionary<string, OptionsCollection> dicRecordUuidOption;
        public AddOptionListDBNodeVisitor(Dictionary<IRecord, OptionsCollection> recordMinmumOption)
            : base()
        {
            dicRecordUuidOption = new Dictionary<string, OptionsCollection>();
            foreach (var kv in recordMinmumOption)
            {
                // Keys are UUID strings, so a visited record can match without being the same
                // object as the dictionary key. Two keys sharing a UUID make Add throw.
                dicRecordUuidOption.Add(kv.Key.UUID, kv.Value);
            }
        }
        public override object VisitRecord(DBNode node, object context)
        {
            Record rec = node as Record;
            if (dicRecordUuidOption.ContainsKey(rec.UUID))
            {
                // The extension object is created on demand, so records without one can still
                // receive options.
                if (rec.Extention == null)
                {
                    rec.Extention = new RSExtentions();
                }
                rec.Extention.MinimumOptions = dicRecordUuidOption[rec.UUID];
            }
            return null;
        }
    }
}
