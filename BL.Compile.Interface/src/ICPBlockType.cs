/*
 * Contract for a block type: an element that repeats ICPRecord items and exposes them by index, by
 * name and as a list. It also gives a default record, the last record and an int item type, and it
 * has methods to append default or given records, remove one or all records, and find a record by
 * ish ID.
 */
using System.Collections.Generic;

namespace BL.Compile.Interface
{
    public interface ICPBlockType : ICPRepeatableItem<ICPRecord>, ICPElement
    {
        bool IsListBlk { get; set; }
        bool IsSynedRecord { get; set; }
        string BaseSetName { get; set; }
        ICPRecord DefaultRecord { get;}
        List<ICPRecord> CPRecords { get; }
        ICPRecord this[int idx] { get;}
        ICPRecord Last();
        int IshItemType { get; }
        List<ICPRecord> AppendDefaultRecords(int num);
        ICPRecord AppendOneDefaultRecord();
        ICPRecord AppendOneDefaultRecord(ICPRecord cpRec);
        ICPRecord AppendOneRecord(ICPRecord cpRec);
        void RemoveAll();
        void DelCPRecord(int index);
        ICPRecord GetCPRecordByIshID(int ishID);
    }
}
