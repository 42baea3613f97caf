/*
 * Holds a referred record's UUID, its set name and a prepend string; HasRefer returns
 * IsUnqiueRecordIdentifier applied to UUID.
 */
using BL.Core.Interface;

namespace BL.DBUpgrade
{
    public class ReferRecordInfo
    {
        public string UUID { get; set; }
        public string ReferSetName { get; set; }

        public string Prepend { get; set; }

        public bool HasRefer
        {
            get
            {
                return UUID.IsUnqiueRecordIdentifier();
            }
        }
    }
}
