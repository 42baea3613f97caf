using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Compile.Interface.Parameters
{
    /// <summary>
    /// Immutable after construction. The constructor sets both values once and accepts nulls.
    /// </summary>
    public class InputParamForModifyPba_ForRestoreJob
    {
        public Codeplug TargetCodeplug { get; private set; }
        public string PCRKeysIdAndValue_ForRestore { get; private set; }

        public InputParamForModifyPba_ForRestoreJob(Codeplug targetCodeplug, string pcrKeysIdAndValue_ForRestore)
        {
            TargetCodeplug = targetCodeplug;
            PCRKeysIdAndValue_ForRestore = pcrKeysIdAndValue_ForRestore;
        }
    }
}
