namespace BL.Compile.Interface.DataContract
{
    public enum ResetFieldResult
    {
        ResetDone, 
        ResetFailed,
        ResetByPassed,

        // the names the operations read: the field took the new value, it was at that value already, it kept its value
        Reseted = ResetDone,
        NotResetedEqualToDefValue = ResetByPassed,
        NotReseted = ResetFailed
    }
}
