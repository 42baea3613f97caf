using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    /// <summary>
    /// Spell-check outcome: pass flag, document, record UUIDs and messages.
    /// </summary>
    public class SpellCheckResult
    {
        public bool Passed { get; set; }

        public IBLDocument Document { get; set; }

        public List<string> ComplementRecordUuids { get; set; }

        public List<CPSMessage> ResultItems { get; set; }

        public bool NoError
        {
            get
            {
                // True when no message is Critical, including an empty list; a null ResultItems
                // throws.
                return ResultItems.TrueForAll(s => s.MessageLevel != MessageLevel.Critical);
            }
        }
    }
}
