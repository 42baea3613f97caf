using System.Collections.Generic;
using Pritatro.Common.CustomException;

namespace BL.Core.Interface
{
    public interface IRecSetOperation
    {
        bool CanMoveRecordUp(IRecord record);
        bool CanMoveRecordDown(IRecord record);

        bool CanDelRecords(IList<string> uuidList, out CommonErrorCode errorCode);
        bool CanDelRecords(IList<IRecord> recordLst);
        bool CanDelRecords(IList<IRecord> recordLst, out CommonErrorCode errorCode);
        //support multi records
        void DelRecords(IList<string> uuidLst);

        void DelRecords(int startNum, int len);

        void DelAllRecords();
        void DelRecords(IList<IRecord> recordLst);

        void DelRecord(IRecord record);

        void DelRecordsInConstructMode(int start, int len);

        bool CanAppendRecords(int num);

        //append new record, don't copy anything while creating new record, 
        //not create any child record set(e.g. if this is TopSet, don't create any record for its EmSet)
        IRecord AppendRecordWoChildSet();

        //append new records, all the record is created with default value, and child record set are not created 
        void AppendRecordsWoChildSet(int num);
        void AppendRecordsWiChildSet(int num);

        //append new record, copy from default record if it is based on codeplug, copy nothing if based on BL model
        //create all of its child record set(if any)
        IRecord AppendRecordWiChildSet();

        IRecord AppendRecordWiChildSetForSpecial();

        List<KeyValuePair<string, IRecord>> BatchCopySpecifiedRecords(List<IRecord> records);
        IRecord CopySpecifiedRecord(IRecord record);

        int GetNewNumThres();
    }
}
