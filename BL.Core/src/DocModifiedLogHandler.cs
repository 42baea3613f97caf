/*
 * Builds a change log for a document by combining a tree walk with the undo stack. Execute first
 * gathers newly related records from the root, then replays commands oldest first to collect value
 * changes, reference-field changes and deletions, and then reads order changes. Later filters sort
 * these temporary lists into added, selected, unselected, deleted and reference-changed buckets of
 * the shared DocChangedLog. The filter order matters: the add-record reference pass and the
 * special pass read AddRecods, which FilterForSelectRecords fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.Interface;
using Pritatro.Common.CustomException;
using Pritatro.CPS.ReferenceResource;

namespace BL.Core
{
	class DocModifiedLogHandler
	{
		public DocModifiedLogHandler(Stack<Command> undoStack, IBLDocument doc)
		{
			this.changedStack = undoStack;
			this.doc = doc;
		}
		private Stack<Command> changedStack;
		private DocChangedLog cData = new DocChangedLog();
		private IBLDocument doc;

		private List<KeyValuePair<IRefField, ReferFieldValueData>> tmpChangedReferFields = new List<KeyValuePair<IRefField, ReferFieldValueData>>();
		private List<IRecord> tmpDelRecords = new List<IRecord>();
		private IList<IRecord> tmpAddRecords = new List<IRecord>();

		/// <summary>
		/// Runs the collection and filter phases in a fixed order and returns the accumulated log.
		/// </summary>
		public DocChangedLog Execute()
		{
			this.GetNewRecordsByConstructor();

			this.GetModifiedRecordsFromChangedStack();
			this.GetOrderChangedRecords(); //must be after this.GetNewRecordsByConstructor();

			// [ 1 ] clear up all refer field change
			this.FilterReferRelationshipChange();

			// [ 2 ] remain valid records
			this.FilterForSelectRecords();
			this.FilterForUnSelectRecordsAndDeleteRecords();

			// [ 3 ] set refer points
			this.FilterForRerferFieldsinAddedRecords();

			// [ 4 ] filter special
			this.FilterForSpecial();

			// Temporary lists are emptied, but cData keeps everything gathered and is the same
			// object on every call.
			this.tmpAddRecords.Clear();
			this.tmpDelRecords.Clear();
			this.tmpChangedReferFields.Clear();
			return cData;
		}

		/// <summary>
		/// The visitor walks the whole tree from the root, and its order-change list becomes the
		/// log's list.
		/// </summary>
		private void GetOrderChangedRecords()
		{
			using (RecordOrderChangeVisitor orderVisitor = new RecordOrderChangeVisitor())
			{
				this.doc.Root.Accept(orderVisitor);

				this.cData.OrderChangedRecords = orderVisitor.OrderChangedRecords;
			}


		}

		/// <summary>
		/// Added records in non-virtual, non-radio-specific sets whose grandparent is not the root
		/// are also reported as selected.
		/// </summary>
		private void FilterForSpecial()
		{
			foreach (IRecord record in cData.AddRecods.Values)
			{
				if (!record.Parent.Parent.IsTheRootNode() &&
					record.RecSet.RecSetNatureType != NatureType.Virtual &&
					record.RecSet.RecSetNatureType != NatureType.RadioSpecific)
				{
					cData.SelectRecords.Add(record.UUID, record);
				}
			}
		}

		/// <summary>
		/// Seeds tmpAddRecords with every record the relationship visitor reports as added under
		/// the root.
		/// </summary>
		private void GetNewRecordsByConstructor()
		{
			using (FindRecordRelationshipChangeVisitor visitor = new FindRecordRelationshipChangeVisitor())
			{
				this.doc.Root.Accept(visitor);
				foreach (IRecord record in visitor.LstAddRecords)
				{
					this.tmpAddRecords.Add(record);
				}
			}
		}
	
		//must be in reserve order
		private void GetModifiedRecordsFromChangedStack()
		{
			// Stack enumeration goes from top to bottom, so Reverse replays commands from oldest
			// to newest. This way the first change recorded for a reference field carries its
			// original value.
			if (this.changedStack.Count <= 0)
			{
				return;
			}

			foreach (Command cmd in this.changedStack.Reverse())
			{
				if (cmd.ModifyInfoType == ModifyInfoType.ValueChange)
				{
					EditCommandInfo info = cmd.GetModifyInfo(true);

					// Skips deleted records, records created as Added, and virtual or
					// radio-specific nodes; added records are reported through the add lists
					// instead.
					if (!(info.TagRecord as BLNode).IsDeleted && info.TagRecord.CreateRel != CreateRelationship.Added
						&& !info.TagNode.IsVirtualOrRadioSpecific)
					{
						this.RunForRefRelationshipChange(info);
						this.RunForValueChange(info);
					}
				}
				else if (cmd.ModifyInfoType == ModifyInfoType.DelRecords)
				{
					EditCommandInfo info = cmd.GetModifyInfo(true);
					foreach (IRecord record in info.TagRecords)
					{
						// A deleted record that still exists in its set under the same UUID must
						// be a Selected record; it is dropped from the add list, and any other
						// creation kind is treated as a program error.
						IRecord record1 = record.RecSet.SingleOrDefault(T => T.UUID == record.UUID);

						if (record1 != null)
						{
							if (record1.CreateRel == CreateRelationship.Selected)
							{
								this.tmpAddRecords.Remove(record1);
							}
							else
							{
								throw new CommonException(CommonErrorCode.ErrorInProgram, "Error get data from Modify Stack, that records with same UUID, added, and deleted.");
							}
						}
						else
						{
							this.tmpDelRecords.Add(record);
						}
					}
				}
			}
		}

		private void FilterReferRelationshipChange()
		{
			// Keeps only fields whose current value differs from the UUID captured before their
			// first change, so a change from A to B and back to A is not reported.
			this.tmpChangedReferFields =
				this.tmpChangedReferFields.Where(
					T => T.Key.Value != T.Value.ReferRecordUUID)
				.ToList<KeyValuePair<IRefField, ReferFieldValueData>>();
			this.cData.ReferChangedFields =
				(from pair in this.tmpChangedReferFields select pair.Key).ToList<IRefField>();
		}

		/// <summary>
		/// Every reference field directly under an added record is reported as changed, whatever
		/// its value.
		/// </summary>
		private void FilterForRerferFieldsinAddedRecords()
		{
			foreach (IRecord record in this.cData.AddRecods.Values)
			{
				foreach (INode child in record.Children)
				{
					if (child is IRefField)
					{
						IRefField referField = child as IRefField;
						this.cData.ReferChangedFields.Add(referField);
					}
				}
			}
		}

		/// <summary>
		/// Records a reference field only the first time it is seen, with its parsed old info.
		/// Because replay is oldest first, the stored data is the value before the first change.
		/// </summary>
		private bool RunForRefRelationshipChange(EditCommandInfo info)
		{
			if (info.TagNode is IRefField)
			{
				BLRefField tagReferField = info.TagNode as BLRefField;
				//only select refer field, one reference point means one refer field
				KeyValuePair<IRefField, ReferFieldValueData> existReferField = 
					this.tmpChangedReferFields.SingleOrDefault(T => T.Key == tagReferField);

				if (existReferField.Key == null)
				{
					this.tmpChangedReferFields.Add(
						new KeyValuePair<IRefField, ReferFieldValueData>(
						tagReferField,
						tagReferField.ParseUndoAddtionalInfo(info.OldInfo)));
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Groups changed child nodes under their record's UUID, listing each node once however
		/// many times it was edited.
		/// </summary>
		private bool RunForValueChange(EditCommandInfo modifyInfo)
		{
			if (modifyInfo.TagRecord.CreateRel == CreateRelationship.Added)
			{
				return false;
			}

			if (!this.cData.ValueChangeRecords.ContainsKey(modifyInfo.TagRecord.UUID ))
			{
				this.cData.ValueChangeRecords.Add(modifyInfo.TagRecord.UUID, modifyInfo.TagRecord);
				this.cData.ValueChangedChilds.Add(modifyInfo.TagRecord.UUID, new List<INode>() { modifyInfo.TagNode });
			}
			else
			{
				List<INode> clist = this.cData.ValueChangedChilds[modifyInfo.TagRecord.UUID];
				if (!clist.Contains(modifyInfo.TagNode))
				{
					clist.Add(modifyInfo.TagNode);
				}
			}

			return true;
		}

		/// <summary>
		/// In EditDoc mode, Selected records in real, non-virtual, non-radio-specific sets become
		/// selections. In any mode, Added records outside virtual or radio-specific sets become
		/// additions.
		/// </summary>
		private void FilterForSelectRecords()
		{			
			//select records can only be added in blackbox doc edit mode
			if (this.doc.DocMode == DocMode.EditDoc)
			{
				IEnumerable<IRecord> realSelectRecords = this.tmpAddRecords.Where(
					T => T.CreateRel == CreateRelationship.Selected 
						&& T.RecSet.RecSetType == Interface.SetType.Real
						&& T.RecSet.RecSetNatureType != NatureType.Virtual
						&& T.RecSet.RecSetNatureType != NatureType.RadioSpecific);
				foreach (IRecord record in realSelectRecords)
				{
					this.cData.SelectRecords.Add(record.UUID, record);
				}
			}

			IEnumerable<IRecord> valueSelectRecords = this.tmpAddRecords.Where(
				T => T.CreateRel == CreateRelationship.Added && !T.RecSet.IsVirtualOrRadioSpecific);
			foreach (IRecord record in valueSelectRecords)
			{
				this.cData.AddRecods.Add(record.UUID, record);
			}
		}

		private void FilterForUnSelectRecordsAndDeleteRecords()
		{
			// Only records still marked Deleted are kept, which drops ones whose deletion no
			// longer holds.
			this.tmpDelRecords =
				this.tmpDelRecords.Where(T => T.CreateRel == CreateRelationship.Deleted).ToList<IRecord>();

			// Real sets in EditDoc mode go to UnSelectRecords: non-shareable radio-specific sets
			// through the first check, non-virtual, non-radio sets through the second. In other
			// modes they go to DelRecords. Value sets go to both buckets.
			foreach (IRecord record in this.tmpDelRecords)
			{
				if (record.RecSet.RecSetType == Interface.SetType.Real)
				{
					if (this.doc.DocMode == DocMode.EditDoc)
					{
						//select records can only be added in blackbox doc edit mode
						if (record.RecSet.IsShareableSet == false && record.RecSet.RecSetNatureType == NatureType.RadioSpecific)
						{
							this.cData.UnSelectRecords.Add(record.UUID, record);
						}
						if (record.RecSet.RecSetNatureType != NatureType.Virtual &&
							record.RecSet.RecSetNatureType != NatureType.RadioSpecific)
						{
							this.cData.UnSelectRecords.Add(record.UUID, record);
						}

						continue;
					}
					else
					{
						this.cData.DelRecords.Add(record.UUID, record);
					}
				}
				if (record.RecSet.RecSetType == Interface.SetType.Value)
				{
					this.cData.UnSelectRecords.Add(record.UUID, record);
					this.cData.DelRecords.Add(record.UUID, record);
				}
			}

			tmpDelRecords.Clear();
		}
	}
}
