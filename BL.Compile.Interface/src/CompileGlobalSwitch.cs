/*
 * Process-wide mutable flags for appending default records to embedded sets.
 */
namespace BL.Compile.Interface
{
    public class CompileGlobalSwitch
    {
        public static bool WhetherAppendDefaultRecordsForNewEmbeddedSet = true;

        public static bool WhetherAppendDefaultRecordsForLabtoolEmbeddedSet = true;
    }
}
