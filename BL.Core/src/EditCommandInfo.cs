using System;
using System.Collections;
using System.Runtime.Serialization;
using BL.Core.Interface;

namespace BL.Core
{
	/// <summary>
	/// used by edit command and other module,
	/// it is source info for other modules.
	/// e.g : WhereUsedListOperation
	/// </summary>
	[Serializable]
	[KnownType(typeof(BLNode))]
	[DataContract]
	public struct EditCommandInfo
	{
		public string SetType //RecordSetType
		{
			get;
			set;
		}

		//tag info for where used list
		public IRecord TagRecord //IBLRecord
		{
			get;
			set;
		}
		public IRecord[] TagRecords
		{
			get;
			set;
		}
        public string OperationDescription
        {
            get;
            set;
        }
		public INode TagNode //IBLElement
		{
			get;
			set;
		}

		// for refer field command
		public string OldValue
		{
			get;
			set;
		}
		public string NewValue
		{
			get;
			set;
		}

		// for edit all / factory undo / append command
		public ArrayList OldInfo
		{
			get;
			set;
		}
		public ArrayList NewInfo
		{
			get;
			set;
		}
	}
}
