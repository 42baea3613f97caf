using BL.Compile.Definitions;
using BL.Compile.Interface;

namespace BL.Compile.Service
{
    /// <summary>
    /// It defines the Box for CP File Operations.
    /// </summary>
    /// <history>
    /// <date>May 13, 2011</date><version>Main_11.2</version>
    /// <content>Resolve first release issues:1. reduce log; 2. CPS Samples; 3. Sort BpSetting by RecNum;</content>
    /// </history>
    internal delegate void CompileAction(CompileContext context);

    public enum CompileActivity
    {
        Packing,
        Unpacking,
    }
}
