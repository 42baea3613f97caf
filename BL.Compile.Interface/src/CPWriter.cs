/*
 * Base class for the ICPWriter hooks. Every hook is an empty virtual method, so a subclass
 * overrides only the steps it emits and must supply only CreateItemContext. The hooks come as
 * header/tailer and begin/end pairs for the whole output, for each block, its body and each list
 * entry, plus one hook per body field.
 */
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    public abstract class CPWriter : ICPWriter
    {
        protected DataContract.CPWriterContext Context;

        public abstract DataContract.ItemContext CreateItemContext();

        public virtual void WriteCPHeader() { }

        public virtual void WriteBlockHeader(DataContract.ItemContext itCtx, ICPRecord record) { }

        public virtual void WriteBlockTailer(DataContract.ItemContext itCtx, ICPRecord record) { }

        public virtual void BeginWriteBlockBody(DataContract.ItemContext itCtx, ICPRecord record) { }

        public virtual void EndWriteBlockBody(DataContract.ItemContext itCtx, ICPRecord record) { }

        public virtual void BeginWriteListEntry(DataContract.ItemContext itCtx, ICPListEntry entry) { }

        public virtual void EndWriteListEntry(DataContract.ItemContext itCtx, ICPListEntry entry) { }

        public virtual void WriteBlockBodyField(DataContract.ItemContext itCtx, ICPField field) { }

        public virtual void WriteCPTailer() { }
    }
}
