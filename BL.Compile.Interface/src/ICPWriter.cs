/*
 * Contract for writing a document. It has header and tailer calls for the whole output and for
 * each record's block, Begin and End pairs around block bodies and list entries, and a write for
 * each field. Every per-item call takes an ItemContext, the type that CreateItemContext returns.
 */
using BL.Compile.Interface.DataContract;

namespace BL.Compile.Interface
{
    public interface ICPWriter
    {
        ItemContext CreateItemContext();

        void WriteCPHeader();

        void WriteBlockHeader(ItemContext itCtx, ICPRecord record);

        void WriteBlockTailer(ItemContext itCtx, ICPRecord record);

        void BeginWriteBlockBody(ItemContext itCtx, ICPRecord record);

        void EndWriteBlockBody(ItemContext itCtx, ICPRecord record);

        void BeginWriteListEntry(ItemContext itCtx, ICPListEntry entry);
        void EndWriteListEntry(ItemContext itCtx, ICPListEntry entry);

        void WriteBlockBodyField(ItemContext itCtx, ICPField field);

        void WriteCPTailer();

    }

}
