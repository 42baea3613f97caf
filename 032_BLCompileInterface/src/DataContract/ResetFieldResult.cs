namespace BL.Compile.Interface.DataContract
{
    public enum ResetFieldResult
    {
        ResetDone, 
        ResetFailed,
        ResetByPassed      
    }
}
