using BL.Core.Interface;

namespace BL.DBUpgrade
{
    internal class DocChangedLogCreator
    {
        private IBLDocument doc;
        public DocChangedLogCreator(IBLDocument doc)
        {
            this.doc = doc;
        }
        /// at the time of create log, current state is finalize state,
        /// so all of nodes in doc are final not changed.
        /// To trigger set records has changed log item , need to invoke UpdateOnChangeMade() instead of ChangeMade(), because ChangeMade 
        /// would treat doc edit state as not finalize, and data would be updated to mdb.
        public DocChangedLog Execute()
        {
            DocChangedLog log = new DocChangedLog();
            using(SetRecordsToChangedVisitor visitor = new SetRecordsToChangedVisitor(log))
            {
                doc.Root.Accept(visitor);
            }
            return log;
        }

    }
}
