/*
 * Loads database nodes into a live BL record set. UpdateBLRecsetByAddDBNodes walks a DBNode tree
 * with CreateBLRecordsVisitor, passing the target record set as the starting context. Each Visit
 * method receives a BL node as context and returns the matching BL node: recsets map to IRecSet,
 * records are rebuilt inside their recset and fields get their stored values. The visitor collects
 * every new non-embedded record, and the method then attaches each one to the right top-level
 * record set. The whole walk runs with the document in validate-only edit-suspend mode and the
 * thread culture set to invariant, and both are restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BL.Constructor.Interface;
using BL.Constructor.Interface.Object;
using BL.Core.Interface;
using BL.Core.Service;
using BL.DBNodeOperation;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Operations.Utility
{
    public class DocumentUpdateUtility
    {
        public IList<IRecord> UpdateBLRecsetByAddDBNodes(IRecSet set, DBNode dbNode, bool newDBNode)
        {
            try
            {
                // Suspend mode is entered before the walk and left in the finally block, so the
                // document leaves it even when the visitor or the structure checks throw.
                set.DocumentInternal.EnterEditSuspendModeValidateOnly();
                // The using block disposes the visitor, which puts back the thread culture that
                // its constructor switched to invariant.
                using (CreateBLRecordsVisitor visitor = new CreateBLRecordsVisitor(newDBNode))
                {
                    BL.Constructor.Interface.Extension.Accept(dbNode, visitor, set);
                    IList<IRecord> newTopRecords = visitor.NewTopRecords;
                    IList<IRecord> ownTopRecords = new List<IRecord>();
                    // Records whose recset name differs from the target set belong to other
                    // top-level sets reached during the walk and are appended to those sets one at
                    // a time; the target set's own records are appended together after the loop.
                    foreach (IRecord topRecord in newTopRecords)
                    {
                        string recSetName = topRecord.RecSet.Name;
                        if (recSetName != set.Name)
                        {
                            IRecSet topRecSet = ((INodePath) set).GetRecSetOfTopLevel(recSetName);
                            if (null == topRecSet)
                            {
                                // A record of another set with no matching top-level recset means
                                // the structures disagree, so loading stops here.
                                throw new InvalidOperationException("top or global set structure error");
                            }
                            // Only Global or ForceLoad sets may receive records this way; any
                            // other nature type throws.
                            if (topRecSet.RecSetNatureType != NatureType.Global &&
                                topRecSet.RecSetNatureType != NatureType.ForceLoad)
                            {
                                throw new InvalidOperationException("Included set is not embedded set and global/force load set");
                            }
                            (topRecSet as IRecSetInternal).AppendTopRecordsForOperation(new List<IRecord>() { topRecord });
                        }
                        else
                        {
                            ownTopRecords.Add(topRecord);
                        }
                    }
                    (set as IRecSetInternal).AppendTopRecordsForOperation(ownTopRecords);
                    // The returned list holds every new top record, including those appended to
                    // other top-level sets; if the walk created none, the target set gets an empty
                    // list and an empty list is returned.
                    return newTopRecords;
                }
            }
            finally
            {
                set.DocumentInternal.ExitEditSuspendModeValidateOnly();
            }
        }

        /// <summary>
        /// Keeps the list of new top records, the newDBNode flag passed to record creation, and the
        /// culture in force before construction.
        /// </summary>
        internal class CreateBLRecordsVisitor : DBNodeVisitor
        {
            private IList<IRecord> _newTopRecords = new List<IRecord>();
            private bool _newDBNode;
            private CultureInfo backUpCurrentCulture;

            /// <summary>
            /// Switching to InvariantCulture makes culture-dependent parsing in VisitField, such as
            /// int.TryParse, independent of regional settings until Dispose.
            /// </summary>
            internal CreateBLRecordsVisitor()
            {
                backUpCurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            }

            /// <summary>
            /// newDBNode is handed to every record-creation call made on a recset.
            /// </summary>
            internal CreateBLRecordsVisitor(bool newDBNode) : this()
            {
                this._newDBNode = newDBNode;
            }

            public IList<IRecord> NewTopRecords
            {
                get { return this._newTopRecords; }
            }


            /// <summary>
            /// When the context is already the recset with this node's name it is returned as is;
            /// otherwise the child with that name is looked up.
            /// </summary>
            public override object VisitSRecSet(DBNode node, object context)
            {
                INode recsetNode = context as INode;
                if (recsetNode.Name == node.Name) return recsetNode;

                return recsetNode.GetChild(node.Name);
            }

            /// <summary>
            /// Falls back to the document root's top-level recset of that name when the context has
            /// no such child, so a nested node for a top-level set still resolves; the caller later
            /// accepts such records only for Global or ForceLoad sets.
            /// </summary>
            public override object VisitRecSet(DBNode node, object context)
            {
                INode recsetNode = context as INode;
                INode childRecs = recsetNode.GetChild(node.Name);
                if (null == childRecs)
                {
                    childRecs =
                        ((INodePath) recsetNode.Document.Root).GetRecSetOfTopLevel(node.Name);
                }
                return childRecs;
            }


            public override object VisitRecord(DBNode node, object context)
            {
                try
                {
                    IRecSet recset = context as IRecSet;
                    // A null or non-recset context yields null, and no record is created.
                    if (null == recset) return null;

                    Record dbRecord = node as Record;

                    // An existing record with the same UUID is deleted first, so loading a record
                    // that is already present replaces it instead of duplicating it.
                    INode recNode =
                        recset.Children.FirstOrDefault(
                            p => p is IRecord && (p as IRecord).UUID == dbRecord.UUID);
                    if (recNode != null)
                    {
                        recset.DelRecord(recNode as IRecord);
                    }

                    IRecord newRecord;
                    // Non-embedded sets get a parentless top record, which is also collected for
                    // the caller; embedded sets get a record appended under the recset.
                    if (recset.RecSetType != SetType.SetTypeEmbededd)
                    {
                        newRecord = (recset as IRecSetInternal).GetNoParentTopRecordForOperation(this._newDBNode);
                        _newTopRecords.Add(newRecord);
                    }
                    else
                    {
                        newRecord = (recset as IRecSetInternal).AppendEmRecordForOperation(this._newDBNode);
                    }

                    // OrignalMinimumOption is copied only when the DB record carries an extension;
                    // otherwise the new record keeps its default.
                    if (dbRecord.Extention != null)
                    {
                        newRecord.OrignalMinimumOption = dbRecord.Extention.MinimumOptions;
                    }
                    // The UUID is copied before the stored values are applied, so the rebuilt
                    // record keeps its database identity.
                    newRecord.UUID = dbRecord.UUID;
                    CommonProperty.ApplyValue((Record) node, newRecord);

                    return newRecord;
                }
                catch (System.Exception ex)
                {
                    throw;
                }
            }


            /// <summary>
            /// Looks up the BL field with the DB field's name in the context node and sets its
            /// value by interface type, checked in the order shown, so a field matching more than
            /// one type takes the first branch.
            /// </summary>
            public override object VisitField(DBNode node, object context)
            {
                try
                {
                    INode fieldNode = context as INode;
                    Pritatro.CommonCPS.Server.EntityModel.Field dbField = node as Pritatro.CommonCPS.Server.EntityModel.Field;
                    IField field = fieldNode.GetChild(node.Name) as IField;
                    
                    // A field marked to use the MVO default only gets that flag; its stored value
                    // is not applied.
                    if (dbField.UseMVODefault)
                    {
                        field.UseMVODefault = true;
                        return null;
                    }
                    else if (field is IBoolField)
                    {
                        bool boolValue;
                        // A value that fails to parse, such as "yes" for a bool field, is skipped
                        // and the field keeps what it had.
                        if (bool.TryParse(dbField.Value, out boolValue))
                        {
                            field.SetFieldInternalValue(boolValue);
                        }
                    }
                    else if (field is IIntegerField)
                    {
                        int intValue;
                        if (int.TryParse(dbField.Value, out intValue))
                        {
                            field.SetFieldInternalValue(intValue);
                        }
                    }
                    else if (field is IDecimalField)
                    {
                        decimal decimalValue;
                        // NumberStyles.Number with InvariantCulture accepts a sign, thousands
                        // separators and a point, so "1,234.50" becomes 1234.50.
                        if (
                            decimal.TryParse(dbField.Value, NumberStyles.Number,
                                CultureInfo.InvariantCulture, out decimalValue)
                           )
                        {
                            field.SetFieldInternalValue(decimalValue);
                        }
                    }
                    else if (field is IListField)
                    {
                        // List and string fields receive the stored text unchanged.
                        field.SetFieldInternalValue(dbField.Value);
                    }
                    else if (field is IStrField)
                    {
                        field.SetFieldInternalValue(dbField.Value);
                    }
                    else if (field is IRefField)
                    {
                        (field as IRefField).CurReferSetType = (dbField as DBRefField).ReferSetName;
                        // The refer set type is set before the value; a unique record identifier
                        // with no refer set name is logged as an error but is still loaded.
                        if (dbField.Value.IsUnqiueRecordIdentifier() == true && string.IsNullOrEmpty((dbField as DBRefField).ReferSetName))
                        {
                            LogManager.GetLogger("Core_Logger").Error(string.Format(
                                CultureInfo.InvariantCulture, " Constructor  error, {0}: refer set type is null loading do not set it",
                                field.FullName));
                        }
                        // An empty stored reference is replaced by the NoValidSelection key rather
                        // than left empty.
                        if (!string.IsNullOrEmpty(dbField.Value))
                        {
                            (field as IRefField).SetFieldInternalValue(dbField.Value);
                        }
                        else
                        {
                            (field as IRefField).SetFieldInternalValue(BLElementsConst.NoValidSelection.Key);
                        }
                    }

                    return null;
                }
                catch (System.Exception ex)
                {
                    throw; 
                }
            }

            /// <summary>
            /// Restores the culture saved by the constructor.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (backUpCurrentCulture != null)
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = backUpCurrentCulture;
                }
            }
        }


    }
}
