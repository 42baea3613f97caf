/*
 * Copies record and field data from a DB node tree into an already-built BL tree. Set visits
 * resolve the BL set named like the DB node from the context node. Record visits find or append a
 * BL record in the context recset. Field visits convert the DB field's string value into the typed
 * BL field of the same name. The constructor switches the current thread to the invariant culture
 * and Dispose restores it, so an instance must be created, used and disposed on one thread, as the
 * using block in DocumentCreator does.
 */
using System;
using System.Linq;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Utility;
using System.Threading;
using System.Globalization;
using BL.DBNodeOperation;

namespace BL.Constructor.Service
{
    public class CreateBLRecordsVisitor : DBNodeVisitor
    {
        /// <summary>
        /// Culture of the constructing thread, saved so Dispose can put it back.
        /// </summary>
        private CultureInfo backUpCurrentCulture;

        /// <summary>
        /// Whenever changing CurrentCulture follow the pattern.
        /// </summary>
        public CreateBLRecordsVisitor()
            : base()
        {
            // Saved before switching, so any culture-dependent formatting or parsing during the
            // walk runs under the invariant culture, not the machine's locale.
            backUpCurrentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }



        public override object VisitSRecSet(DBNode node, object context)
        {
            var parent = context as INode;
            if (parent.Name == node.Name)
            {
                return parent;
            }
            else
            {
                return parent.GetChild(node.Name);
            }
        }

        public override object VisitRecSet(DBNode node, object context)
        {
            return (context as INode).GetChild(node.Name);
        }

        public override object VisitRecord(DBNode node, object context)
        {
            try
            {
                IRecSet recset = context as IRecSet;
                // No records are created when the context is not a recset or is an out-of-box
                // configuration recset; null is returned instead.
                if(recset == null ||recset.RecSetNatureType == NatureType.OutOfBoxConfiguration)
                {
                    return null;
                }

                var dbRecord = node as Record;
                // Records are matched by UUID, so a DB record whose UUID already exists in the
                // recset returns that record instead of appending another.
                var existRecord = recset.Children.FirstOrDefault(p => p is IRecord && (p as IRecord).UUID == dbRecord.UUID);

                if (existRecord != null)
                {
                    return existRecord;
                }

                IRecord record = recset.AppendRecordWoChildSet();
                // A null or empty DB UUID gets a fresh sequential GUID; otherwise the DB UUID is
                // kept, so a later visit with the same UUID finds this record.
                if (String.IsNullOrEmpty(dbRecord.UUID))
                {
                    record.UUID = UuidOP.NewSqeuentialGuid().ToString();
                }
                else
                {
                    record.UUID = dbRecord.UUID;

                }

                if (dbRecord.Extention != null)
                {
                    record.OrignalMinimumOption = dbRecord.Extention.MinimumOptions;
                }
                CommonProperty.ApplyValue(dbRecord, record);
                return record;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override object VisitField(DBNode node, object context)
        {
            try
            {
                INode parentNode = context as INode;
                var dbField = node as Field;
                IField curField = (parentNode.GetChild(node.Name) as IField);
                // DB fields with no same-named BL field under the context are skipped.
                if (curField == null)
                {
                    return null;
                }

                //MVO field use MVO default
                if (dbField.UseMVODefault)
                {
                    // A field flagged to use the MVO default only gets the flag; the DB value is
                    // not copied.
                    curField.UseMVODefault = true;
                    return null;
                }
                // Branches are tested in order and the first matching interface wins; a field
                // matching none of them keeps its current value.
                if (curField is IBoolField)
                {
                    (curField as IBoolField).Value = dbField.Value.TryParseEx<bool>();
                }
                else if (curField is IIntegerField)
                {
                    (curField as IIntegerField).Value = dbField.Value.TryParseEx<Int32>();
                }
                else if (curField is IDecimalField)
                {
                    (curField as IDecimalField).Value = dbField.Value.TryParseEx<decimal>();
                }
                else if (curField is IListField)
                {
                    (curField as IListField).Value = dbField.Value;
                }
                else if (curField is IStrField)
                {
                    (curField as IStrField).Value = dbField.Value;
                }
                else if (curField is IRefField)
                {
                    (curField as IRefField).CurReferSetType = (dbField as DBRefField).ReferSetName;
                    //If this is Unqiue Record Identifier and iset is null or empty, log this error and still load it.
                    if (dbField.Value.IsUnqiueRecordIdentifier() && String.IsNullOrEmpty((dbField as DBRefField).ReferSetName))
                    {
                        // Only logged; loading continues and the value below is still assigned.
                        LogManager.GetLogger("Core_Logger").Error(
                         string.Format(CultureInfo.InvariantCulture," Constructor  error, {0}: refer set type is null loading do not set it",curField.FullName));
                    }
                    // An empty DB value becomes the no-valid-selection key, so this branch does
                    // not leave a reference field empty.
                    if (!string.IsNullOrEmpty(dbField.Value))
                    {
                        (curField as IRefField).Value = dbField.Value;
                    }
                    else
                    {
                        (curField as IRefField).Value = BLElementsConst.NoValidSelection.Key; //no valid selection
                    }
                }
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Restores the saved culture only on the calling thread, so disposal must happen on the
        /// thread that constructed the visitor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (backUpCurrentCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = backUpCurrentCulture;
            }
        }
    }
}
