namespace BL.Compile.Interface
{
    public enum ResolvedStatus
    {
        UnResolved,
        Resolved,
        Unexpected,         //不应该执行到这儿，设计有可能不合理
    }
}
